/*
 * Static helpers for a Windows desktop program. They cover text and binary file writes guarded by
 * per-overload locks, a retrying timestamped log writer fed by LogInfo objects, unique and
 * expiring marker files, byte and char packing, Base64 decoding, setting the system clock and
 * reading the current Windows user. The file helpers catch exceptions and report through a bool
 * result and an out error string instead of throwing. Utils.encoding supplies the code page for
 * the FileWrite text overloads and for PrintToPrinter, which feeds a file line by line to
 * PrintDocument's page events. AutoClosingMessageBox shows a modal box and closes it from a timer
 * thread, and the Excel namespace declares the few COM members the program uses.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;

namespace Utils
{
    /// <summary>
    /// Exception that carries a separate UIMessage meant for display, besides the technical Message
    /// passed to the base; the two strings are independent and either may be null.
    /// </summary>
    public class ExceptionUIMessage : Exception
    {
        /// <summary>
        /// Public mutable field set only by the constructors here; Exception.Message and ToString
        /// do not include it, so display code must read it explicitly.
        /// </summary>
        public String UIMessage;

        public ExceptionUIMessage(String Message, String sUIMsg) :
            base(Message)
        {
            UIMessage = sUIMsg;
        }
        /// <summary>
        /// Same as the two-argument form but keeps E as InnerException so the original error and
        /// its stack stay reachable.
        /// </summary>
        public ExceptionUIMessage(String Message, String sUIMsg, Exception E) :
            base(Message, E)
        {
            UIMessage = sUIMsg;
        }
    }

    /// <summary>
    /// The Win32 SYSTEMTIME structure that SetSystemTime takes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        /// <summary>
        /// Sequential layout and this exact field order must match the native structure, because
        /// SetSystemTime reads the fields by position; reordering them or changing any ushort
        /// breaks the call.
        /// </summary>
        public ushort wYear;
        public ushort wMonth;
        /// <summary>
        /// AutoSetDateTime leaves wDayOfWeek and wMilliseconds at zero.
        /// </summary>
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    public class Utils
    {
        /// <summary>
        /// Reads the code page number from the appSettings key "encoding" on every access. A
        /// missing key yields a null string, which Convert.ToInt32 turns into 0 instead of
        /// throwing, so 1255 is used only when a value is present but is not a valid Int32, such as
        /// "abc" or a number too large.
        /// </summary>
        public static int encoding
        {
            get
            {
                try
                {
                    return Convert.ToInt32(ConfigurationManager.AppSettings["encoding"]);
                }
                catch
                {
                    return 1255;
                }
            }
        }

        /// <summary>
        /// Reads the whole file with StreamReader's default detection (UTF-8 unless a byte order
        /// mark says otherwise), not with the configured code page. Any failure, such as a missing
        /// file or denied access, returns false with Data set to "", so an empty file and a failed
        /// read differ only in the return value.
        /// </summary>
        public static bool FileRead(String FileName, out String Data)
        {
            bool bRet = true;

            String sRead = "";
            StreamReader SR = null;
            try
            {
                SR = new StreamReader(FileName);
                sRead = SR.ReadToEnd();

            }
            catch
            {
                bRet = false;
            }
            finally
            {
                // Closing is wrapped on its own so a failure while closing never changes the
                // result already decided.
                try
                {
                    if (SR != null)
                        SR.Close();
                }
                catch
                {

                }
            }
            Data = sRead;
            return bRet;
        }

        /// <summary>
        /// Writes through a caller-owned StreamWriter: on the first call SW is null and a writer is
        /// created with the configured code page, and later calls reuse it, ignoring FileName and
        /// bAppend. The writer is never flushed or closed here, so text stays buffered until the
        /// caller flushes or closes SW. On failure sErr holds the file name and messages, and SW
        /// may still be null.
        /// </summary>
        public static bool FileWrite(String FileName, bool bAppend, String Data, ref StreamWriter SW, out String sErr)
        {
            bool bRet = true;
            sErr = "";
            
            // Each FileWrite overload locks its own object, so calls to the same overload are
            // serialized across threads, but two different overloads writing the same file are not
            // serialized against each other.
            lock(m_lockObj1)
            {
                try
                {
                    if (SW == null)
                        SW = new StreamWriter(FileName, bAppend, Encoding.GetEncoding(Utils.encoding));

                    SW.Write(Data);

                }
                catch (Exception E)
                {
                    sErr = "Write To File failed, FileName = " + FileName + " With Error : " + E.Message + (E.InnerException != null ? ", " + E.InnerException : "");
                    bRet = false;
                }

                
            }

            return bRet;
        }

        /// <summary>
        /// One-shot text write that opens, writes and closes inside the lock, so each call's text
        /// is flushed when it returns. With bAppend false the file is replaced; with true the text
        /// goes at the end and a missing file is created.
        /// </summary>
        public static bool FileWrite(String FileName, bool bAppend, String Data, out String sErr)
        {
            bool bRet = true;
            sErr = "";

            lock (m_lockObj2)
            {
                StreamWriter SW = null;

                try
                {
                    SW = new StreamWriter(FileName, bAppend, Encoding.GetEncoding(Utils.encoding));

                    SW.Write(Data);

                }
                catch (Exception E)
                {
                    sErr = "Write To File failed, FileName = " + FileName +" With Error : " + E.Message + (E.InnerException != null ? ", " + E.InnerException : "");
                    bRet = false;
                }

                
                // The close runs after the catch so a writer opened before a failed Write is still
                // released; errors while closing are ignored and don't change the result.
                try
                {
                    if (SW != null)
                        SW.Close();
                }
                catch
                {

                }
                
            }
            
            return bRet;
        }

        /// <summary>
        /// One-shot binary write of the whole array. FileMode.Append creates a missing file and
        /// positions at its end, while FileMode.Create truncates an existing one; a null Data
        /// throws inside the try and is reported through sErr.
        /// </summary>
        public static bool FileWrite(String FileName, bool bAppend, byte[] Data, out String sErr)
        {
            bool bRet = true;
            sErr = "";

            lock (m_lockObj3)
            {
                FileStream fOutputStream = null;
                BinaryWriter bwOutputStream = null;
                try
                {
                    if (bAppend)
                        fOutputStream = new
                          FileStream(FileName, FileMode.Append);
                    else
                        fOutputStream = new
                          FileStream(FileName, FileMode.Create);

                    bwOutputStream = new BinaryWriter(fOutputStream);
                    
                    bwOutputStream.Write(Data);

                }
                catch (Exception E)
                {
                    sErr = "Write To File failed, FileName = " + FileName + " With Error : " + E.Message + (E.InnerException != null ? ", " + E.InnerException : "");
                    bRet = false;
                }


                // The writer is closed before the stream; closing the BinaryWriter already closes
                // the FileStream under it, and a second Close on a closed FileStream does nothing.
                try
                {
                    if (bwOutputStream != null)
                        bwOutputStream.Close();

                    if (fOutputStream != null)
                        fOutputStream.Close();                    

                }
                catch
                {

                }
                

            }

            return bRet;
        }

        /// <summary>
        /// Binary writes through a caller-owned BinaryWriter, so one file can be filled over
        /// several calls and closed on the last. The first call (BW null) opens with
        /// FileShare.None, so no other handle can open the file until it is closed; later calls
        /// reuse BW and recover its FileStream from BaseStream. With bClose true both are closed
        /// after the write, even a failed one, but the caller's BW variable still holds the closed
        /// writer.
        /// </summary>
        public static bool FileWrite(String FileName, bool bAppend, byte[] Data, out String sErr, ref BinaryWriter BW, bool bClose)
        {
            bool bRet = true;
            sErr = "";

            lock(m_lockObj4)
            {
            
                FileStream fOutputStream = null;

                try
                {
                    if (BW == null)
                    {
                        if (bAppend)
                            fOutputStream = new
                              FileStream(FileName, FileMode.Append, FileAccess.Write, FileShare.None);
                        else
                            fOutputStream = new
                              FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.None);


                        BW = new BinaryWriter(fOutputStream);
                    }
                    else
                        fOutputStream = (FileStream)BW.BaseStream;

                    
                    BW.Write(Data);

                }
                catch (Exception E)
                {
                    sErr = "Write To File failed, FileName = " + FileName + " With Error : " + E.Message + (E.InnerException != null ? ", " + E.InnerException : "");
                    bRet = false;
                }
                
                try
                {
                    // With bClose false the file stays open and exclusively locked for the next
                    // call, so callers pass true on their last call.
                    if (bClose)
                    {
                        if (BW != null)
                            BW.Close();

                        if (fOutputStream != null)
                            fOutputStream.Close();
                    }

                }
                catch
                {

                }
                

            }

            return bRet;
        }

        /// <summary>
        /// Appends Environment.NewLine (CRLF on Windows) and delegates to the one-shot overload, so
        /// every call opens and closes the file.
        /// </summary>
        public static bool FileWriteLine(String FileName, bool bAppend, String Data, out String sErr)
        {
            return FileWrite(FileName, bAppend, Data + Environment.NewLine, out sErr);
        }

        /// <summary>
        /// Line variant of the caller-owned StreamWriter overload; the same buffering and ownership
        /// rules apply.
        /// </summary>
        public static bool FileWriteLine(String FileName, bool bAppend, String Data, ref StreamWriter SW, out String sErr)
        {
            return FileWrite(FileName, bAppend, Data + Environment.NewLine, ref SW, out sErr);
        }

        /// <summary>
        /// Returns the length in bytes, or 0 when the file is missing, the path is invalid or
        /// access fails, so 0 doesn't tell an empty file from an error.
        /// </summary>
        public static long GetFileSize(String FileName)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(FileName);
                if (fileInfo != null)
                    return fileInfo.Length;

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Overwrites the file's contents with random data in 512-byte blocks, then truncates and
        /// deletes it. The block count rounds up, so the last block may extend the file: a
        /// 1000-byte file gives Math.Ceiling(1000 / 512.0) = 2 blocks, or 1024 bytes written. A
        /// missing file is skipped with err left empty; any exception ends the wipe with only its
        /// message in err.
        /// </summary>
        public static void WipeFile(String filename, out String err)
        {
             err = ""; 
             try
            {
                if (File.Exists(filename))
                {
                    //Set the files attributes to normal in case it's read-only. 

                    File.SetAttributes(filename, FileAttributes.Normal);
                    //Calculate the total number of sectors in the file. 

                    double sectors = Math.Ceiling(new FileInfo(filename).Length / 512.0);
                    //Create a dummy-buffer the size of a sector. 

                    Byte[] dummyBuffer = new Byte[512];
                    //Create a cryptographic Random Number Generator. 

                    System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
                    //Open a FileStream to the file. 

                    FileStream inputStream = new FileStream(filename, FileMode.Open);
                    inputStream.Position = 0;

                    //Loop all sectors 

                    for (int sectorsWritten = 0; sectorsWritten < sectors; sectorsWritten++)
                    {
                        //Fill the dummy-buffer with random data 

                        rng.GetBytes(dummyBuffer);
                        //Write it to the stream 

                        inputStream.Write(dummyBuffer, 0, dummyBuffer.Length);
                    }

                    //Truncate the file to 0 bytes.  

                    //This will hide the original file-length if you try to recover the file. 

                    inputStream.SetLength(0);

                    //Close the stream 

                    inputStream.Close();
                    //Now delete the file 

                    File.Delete(filename);
                }

            }
            catch (Exception exc)
            {
                err = "FileDelete Exception : " + exc.Message; 
            }
        }

        //~~~~~~~~~~~~

        public static bool FileWriteLineToLog(String FileName, bool bAppend, String Data, out String sErr)
        {
            // Appends one line through a StreamWriter with its default UTF-8 encoding, always in
            // append mode, creating the file if needed. An IOException, such as the file being
            // held by another writer, is retried for up to five attempts in total with a short
            // random pause; any other exception fails at once. Empty Data opens the file but
            // writes nothing.
            sErr = "";
                        
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    // The using block disposes the writer as break leaves it, so the line is
                    // flushed and the file released before true is returned.
                    using (StreamWriter sw = new StreamWriter(FileName, true))
                    {
                        if (Data != "")
                            sw.WriteLine(Data);

                        break;
                    }
                    
                }
                catch (IOException ioE)
                {
                    if (i == 4)
                    {
                        sErr = "Write To LOG File failed With Error : " + ioE.Message + (ioE.InnerException != null ? ", " + ioE.InnerException : "");
                        return false;
                    }
                    
                    // Random.Next(3, 9) excludes its upper bound, so the pause lasts 3 to 8 ms
                    // before the next attempt.
                    Thread.Sleep(new Random((int)DateTime.Now.Ticks).Next(3, 9));
                }
                catch (Exception E)
                {
                    sErr = "Write To LOG File failed With Error : " + E.Message + (E.InnerException != null ? ", " + E.InnerException : "");
                    return false;
                }
            }
                        
            return true;
        }


        /// <summary>
        /// Prefixes Data with the local time as day/month/year and
        /// hours:minutes:seconds:milliseconds followed by a space, then appends it as one line
        /// through FileWriteLineToLog; the error text is dropped and only the bool reaches the
        /// caller.
        /// </summary>
        public static bool FileWriteToLog(String FileName, String Data)
        {
            String sErr = "";

            Data = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff ") + Data;

            return FileWriteLineToLog(FileName, true, Data, out sErr);
        }

        /// <summary>
        /// Lock objects, one per FileWrite overload; the overloads describe what each one
        /// serializes.
        /// </summary>
        static private object m_lockObj1 = new object();
        static private object m_lockObj2 = new object();
        static private object m_lockObj3 = new object();
        static private object m_lockObj4 = new object();

        /// <summary>
        /// Writes Data to the log named by LogObj. With bAddInfo the raw Data, without the thread
        /// tag, is also appended to m_InfoText followed by CRLF, and this happens even when LogFile
        /// is empty and the call then returns false. The line written to the file reads timestamp,
        /// space, the tag such as "(1234,7)", space, then the text.
        /// </summary>
        public static bool FileWriteToLog(LogInfo LogObj, String Data, bool bAddInfo = false)
        {
            if (LogObj == null)
                return false;

            // By User or Specific Places
            if (bAddInfo)
            {
                LogObj.m_InfoText += Data + "\r\n";
            }

            if (!String.IsNullOrEmpty(LogObj.m_ThreadID))
                Data = "(" + LogObj.m_ThreadID + ") " + Data;            
            
            if (String.IsNullOrEmpty(LogObj.LogFile))
                return false;

            return FileWriteToLog(LogObj.LogFile, Data);
        }

        
        /// <summary>
        /// Creates an empty file whose name is unique in pathFile and returns its full path, or ""
        /// on failure. The name is the prefix, a 16-digit local timestamp down to ten-thousandths
        /// of a second, ".txt", and from the second try a counter after the extension: prefix "rep"
        /// with counter 2 gives "rep" + stamp + ".txt2".
        /// </summary>
        public static String CreateUniqFile(String pathFile, String prefix)
        {
            String fileName = "";
            bool fExist = false;
            int iRetry = 0;

            try
            {
                int counter = 0;
                do
                {
                    fileName = prefix + System.DateTime.Now.ToString("yyMMddHHmmssffff") + ".txt";
                    fileName = fileName + ((counter > 0) ? counter.ToString() : "");

                    // Check if file exists with its full path    
                    fExist = System.IO.File.Exists(System.IO.Path.Combine(pathFile, fileName));
                    // FileMode.CreateNew fails if the file appears between the Exists check and
                    // the create, so two callers can't both get the same name; that failure counts
                    // as a retry.
                    if (!fExist)
                    {
                        // Try to Create the File
                        try
                        {
                            System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.Combine(pathFile, fileName), FileMode.CreateNew);
                            fs.Close();

                            return System.IO.Path.Combine(pathFile, fileName);
                        }
                        catch(Exception)
                        {
                            // Critical Failure, try again
                            iRetry++;  
                            // A continue inside a do-while jumps to the loop condition, so after
                            // three failed creates the loop ends and "" is returned. Names that
                            // already exist don't add to iRetry, so they are skipped without limit
                            // until a free one turns up.
                            fExist = true;
                            counter++;
                            continue;
                        }                        
                    }

                    counter++;

                }
                while (fExist && iRetry < 3);

                return "";

            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Deletes the file when it is larger than MaxSize bytes, so the next write starts a new
        /// file; a file of exactly MaxSize is kept. A missing file or a failed delete is silently
        /// ignored.
        /// </summary>
        public static void CheckMaxFileSize(String FileName, long MaxSize)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(FileName);
                if (fileInfo.Length > MaxSize)
                    fileInfo.Delete();

            }
            catch
            {

            }
        }

        /// <summary>
        /// Expands each byte into two, the high nibble then the low nibble, each offset by 48 so
        /// they fall between '0' (48) and '?' (63). For 0xAB = 171, 171 / 16 = 10 gives 58 (':')
        /// and 171 % 16 = 11 gives 59 (';'). The output is twice the input length, and the input
        /// must be non-empty because the final check indexes its last byte.
        /// </summary>
        public static byte[] CompressedBytesToBytes(byte[] buf)
        {
            byte[] bufcover = new byte[buf.Length * 2];

            for (int i = 0; i < buf.Length; i++)
            {
                bufcover[i * 2] = (byte)(buf[i] / 16 + 48);
                bufcover[i * 2 + 1] = (byte)(buf[i] % 16 + 48);
            }

            if (bufcover[bufcover.Length - 1] == 0)
            {
                byte[] buftmp = new byte[bufcover.Length - 1];
                Array.Copy(bufcover, buftmp, buftmp.Length);
                bufcover = buftmp;
            }
            return bufcover;
        }
        //*********************************

        public static byte[] CompressedStringToBytes(String str)
        {
            // Splits each char into its low byte and then its high byte, the UTF-16 little-endian
            // order. When the last char's high byte is 0 that one trailing zero is dropped, so
            // "AB" (0x41, 0x42) becomes 41 00 42, three bytes instead of four. The string must be
            // non-empty, since the check indexes the last position.
            byte[] bufcover = new byte[str.Length * 2];

            for (int i = 0; i < str.Length; i++)
            {
                char num = str[i];
                bufcover[i * 2] = (byte)((num & 0x00ff) >> 0);
                bufcover[i * 2 + 1] = (byte)((num & 0xff00) >> 8);
            }

            if (bufcover[bufcover.Length - 1] == 0)
            {
                byte[] buftmp = new byte[bufcover.Length - 1];
                Array.Copy(bufcover, buftmp, buftmp.Length);
                bufcover = buftmp;
            }
            return bufcover;
        }
        //**********************************

        public static byte[] CompressedStringFromBytes(byte[] arr)
        {
            // Reads the bytes in pairs, first padding an odd-length input, such as one trimmed by
            // CompressedStringToBytes, with a zero byte. Each pair is combined as low + (high <<
            // 8), but the cast to byte keeps only the low 8 bits, so the result is just the
            // even-indexed bytes: 41 00 42 pads to 41 00 42 00 and yields 41 42.
            byte[] bufcover = null;

            if (arr.Length % 2 != 0)
            {
                bufcover = new byte[arr.Length + 1];
                bufcover[arr.Length - 1] = 0;
                Array.Copy(arr, bufcover, arr.Length);
            }
            else
                bufcover = arr;

            byte[] buf = new byte[bufcover.Length / 2];

            for (int i = 0; i < buf.Length; i++)
            {
                buf[i] = (byte)(bufcover[i * 2] + (bufcover[i * 2 + 1] << 8));
            }

            return buf;
        }

        /// <summary>
        /// Decodes Base64 and reads the bytes as UTF-8 from fromIndex; length 0 means to the end,
        /// so 10 decoded bytes with fromIndex 4 give 6 bytes. A length beyond the array is cut to
        /// the array length, not to what remains after fromIndex, so fromIndex 4 with length 20 on
        /// 10 bytes asks for 10 bytes from index 4 and lands in the catch. Invalid Base64, null
        /// data and an out-of-range slice all return "".
        /// </summary>
        public static String GetStringFromBase64(String data, int fromIndex = 0, int length = 0)
        {
            try
            {
                byte[] arr = Convert.FromBase64String(data);
                if (arr == null)
                    return "";

                if (length == 0)
                    length = arr.Length - fromIndex;
                else if (length > arr.Length)
                    length = arr.Length;

                return Encoding.UTF8.GetString(arr, fromIndex, length);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Win32 call that sets the clock from a UTC SYSTEMTIME. It returns false when the process
        /// lacks the privilege to change the system time, and SetLastError keeps the error code
        /// readable through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError=true)] 
        public static extern bool SetSystemTime([In] ref SYSTEMTIME st);
        

        /// <summary>
        /// Sets the machine clock to DT. ToUniversalTime treats Local and Unspecified values as
        /// local time and leaves Utc values unchanged, which gives the UTC that SetSystemTime
        /// expects. Milliseconds and day of week stay 0, and the bool result is not checked, so a
        /// refused change passes silently.
        /// </summary>
        public static void AutoSetDateTime(DateTime DT)
        {
            DateTime thisDate = DT.ToUniversalTime(); 
            SYSTEMTIME st = new SYSTEMTIME(); 
            st.wYear = (ushort)thisDate.Year; 
            st.wMonth = (ushort)thisDate.Month; 
            st.wDay = (ushort)thisDate.Day; 
            st.wHour = (ushort)thisDate.Hour; 
            st.wMinute = (ushort)thisDate.Minute; 
            st.wSecond = (ushort)thisDate.Second; 
            try
            {
                SetSystemTime(ref st); 
            }
            catch
            {

            }

        }

        //~~~~~~~~~~~~~~~~~~~
        public static void GetWindowsUserDetailes(out String UserName, out String MemberOFAdministrator)
        { 
            //'Accessing Windows Security  
            UserName = ""; 
            MemberOFAdministrator = null; 
            try
            { 
                //'Getting the credential of the currnet user 

                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                UserName = identity != null ? identity.Name : "Unknown"; 
                if(identity != null)
                {
                    //'Getting Security Principal from Windows Identity 

                    WindowsPrincipal principal = new WindowsPrincipal(identity); 
                    if (principal != null && principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        //'Checking Whether a User is in a Administrator group or not 

                        MemberOFAdministrator = WindowsBuiltInRole.Administrator.ToString(); 
                    }         
                }
            } 
            catch
            {			 
            }  
        }
    }

    /// <summary>
    /// Per-logger state for Utils.FileWriteToLog(LogInfo, ...): the target file, the text gathered
    /// with bAddInfo, and a process and thread tag captured when the object is built.
    /// </summary>
    public class LogInfo
    {
        public String LogFile;
        public String m_InfoText;
        public String m_ThreadID;

        /// <summary>
        /// With bByDate the current date as yyyyMMdd is inserted before the first ".log", so
        /// "app.log" becomes "app", eight digits, then ".log". The name must then contain ".log":
        /// otherwise IndexOf returns -1 and Insert throws out of the constructor, since that step
        /// is outside the try.
        /// </summary>
        public LogInfo(String logfile, bool bByDate = false)
        {
            LogFile = logfile;
            if (!String.IsNullOrEmpty(logfile) & bByDate)
            {             
                int pidx = LogFile.IndexOf(".log"); 
                LogFile = LogFile.Insert(pidx, DateTime.Now.ToString("yyyyMMdd")); 
            }

            try
            {
                Process procs = Process.GetCurrentProcess();            
                // The tag pairs the process id with the managed id of the constructing thread, as
                // in "1234,7"; logging through this object from another thread still writes the
                // constructing thread's id.
                m_ThreadID = procs.Id.ToString() + "," + Thread.CurrentThread.ManagedThreadId.ToString();            
            }
            catch
            {
                m_ThreadID = "";
            }

            m_InfoText = "";
        }

        // bkCount mean the number of days
        public static void DeleteOldFilesByDate(String logPath, String logfile, int bkCount)
        {
            // Deletes dated log files older than bkCount days while more than bkCount matching
            // files remain, and a bkCount of 1 or less becomes 5. The pattern puts "*" before
            // ".log", so "app.log" matches the undated "app.log" as well as every dated name. The
            // folder comes from Path.GetDirectoryName(logPath), so logPath must name a file in
            // that folder or end with a separator. With 8 matches and bkCount 5, at most 3 files
            // are deleted, taken in GetFiles order among those older than 5 days, and any error
            // stops the sweep silently.
            try
            {
                if (String.IsNullOrEmpty(logPath))
                    return;

                if (bkCount <= 1)
                    bkCount = 5; // Default

                String filesbyDate = "";

                // Only Log Data Files by dates
                int pidx = logfile.IndexOf(".log");
                filesbyDate = logfile.Insert(pidx, "*");
                
                DirectoryInfo dinfo = new DirectoryInfo(Path.GetDirectoryName(logPath));
                FileInfo[] Files = dinfo.GetFiles(Path.GetFileName(filesbyDate));
                int iCount = Files.Count();
                foreach (FileInfo file in Files)
                {
                    if (iCount <= bkCount)
                        break;

                    if (DateTime.UtcNow - file.LastWriteTimeUtc > TimeSpan.FromDays(bkCount))
                    {
                        File.Delete(file.FullName);
                        iCount--;
                    }
                }
            }
            catch (Exception)
            {

            }
                                    
        }



    }

    /// <summary>
    /// File-based lock across processes: Open creates a marker file and fails while one exists,
    /// unless the existing marker is older than the expiry, in which case it counts as stale;
    /// Delete removes the marker.
    /// </summary>
    public class LockApp
    {
        private string path;
        private FileStream fs;

        private int expireInMinuteToDelete;

        /// <summary>
        /// expireInMinute defaults to 600 minutes, ten hours after the marker's creation time.
        /// </summary>
        public LockApp(string fileName, int expireInMinute = 600)
        {
            path = fileName;
            this.expireInMinuteToDelete = expireInMinute;
        }



        /// <summary>
        /// Open a lock on a file.
        /// </summary>
        /// <returns>true if lock created successfully, false otherwise.</returns>
        public bool Open(out String Err)
        {
            Err = "";

            try
            {
                // Check if File Exists
                if (System.IO.File.Exists(path))
                {
                    // An expired marker counts as acquired but is neither recreated nor touched,
                    // so its creation time stays old and later Open calls also succeed until
                    // Delete runs.
                    if (CheckExpire(out Err))
                        return true;

                    Err = "File - '" + path + "'  Exists";
                    return false;
                }

                // CreateNew throws IOException if another process created the file after the
                // Exists check, which becomes a false return. The stream is closed at once, so the
                // lock is the file's existence and not an open handle.
                fs = System.IO.File.Open(path, FileMode.CreateNew);
                fs.Close();
            }
            catch (IOException E)
            {
                Err = E.Message;
                return false;
            }
            catch (Exception Err2)
            {
                Err = Err2.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete the lock file.
        /// </summary>
        public bool Delete(out String err)
        {
            err = "";
            try
            {
                // File.Delete does not throw when the file is already gone, so deleting twice
                // still returns true.
                System.IO.File.Delete(path);                
            }
            catch (Exception err2)
            {
                err = "Delete LockApp File failed with Exception : " + err2.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// check whether the lock has expired
        /// </summary>
        public bool CheckExpire(out String Err)
        {
            // Compares the marker's local creation time plus the expiry against the local clock;
            // an access error returns false with its message in Err.
            try
            {
                Err = "";

                FileInfo fileInfo = new FileInfo(path);
                if (fileInfo != null)
                {
                    if (fileInfo.CreationTime.AddMinutes(expireInMinuteToDelete) < DateTime.Now)
                        return true;
                }

                return false;               
            }
            catch (Exception exc)
            {
                Err = "CheckExpire Exception : " + exc.Message;
                return false;
            }
        }
    

    }

    //~~~~~~~~~~~~~~~~~~~~~~~~
    // - This Class Open a Message box that automatically closes after a specified time.
    // When the messagebox is auto closed then the DialogResult is none
    public class AutoClosingMessageBox
    {
        /// <summary>
        /// Fires once after the timeout, because its period is Infinite, and is disposed inside its
        /// own callback.
        /// </summary>
        System.Threading.Timer _timeoutTimer;
        string _caption;

        DialogResult dialogRes;
        /// <summary>
        /// Set on the timer's thread-pool thread and read by Show after MessageBox.Show returns.
        /// </summary>
        bool bAutoClose = false;

        const int WM_CLOSE = 0x0010;


        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Starts the timer before showing the box, because MessageBox.Show blocks this thread
        /// until the box closes, so the whole wait happens inside the constructor. The box uses
        /// right-aligned, right-to-left reading layout.
        /// </summary>
        AutoClosingMessageBox(IWin32Window parentWin, string text, string caption, int timeout, MessageBoxButtons msgBxButtons = MessageBoxButtons.OK, 
            MessageBoxIcon msgBxIcons = MessageBoxIcon.None, MessageBoxDefaultButton msgBxDefault = MessageBoxDefaultButton.Button1)
        {
            _caption = caption;
            _timeoutTimer = new System.Threading.Timer(OnTimerElapsed, null, timeout, System.Threading.Timeout.Infinite);
            dialogRes = MessageBox.Show(parentWin, text, caption, msgBxButtons, msgBxIcons, msgBxDefault, MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
        }

        /// <summary>
        /// Returns DialogResult.None when the timer closed the box, otherwise the button the user
        /// chose. timeout is in milliseconds, counted from just before the box appears.
        /// </summary>
        public static DialogResult Show(IWin32Window parentWin, string text, string caption, int timeout, MessageBoxButtons msgBxButtons = MessageBoxButtons.OK,
            MessageBoxIcon msgBxIcons = MessageBoxIcon.None, MessageBoxDefaultButton msgBxDefault = MessageBoxDefaultButton.Button1)
        {
            AutoClosingMessageBox acmb;
            acmb = new AutoClosingMessageBox(parentWin, text, caption, timeout, msgBxButtons, msgBxIcons, msgBxDefault);

            if (acmb.bAutoClose)
                return DialogResult.None;

            return acmb.dialogRes;
        }


        /// <summary>
        /// Runs on a thread-pool thread. It looks for a top-level dialog-class window whose title
        /// equals the caption and sends it WM_CLOSE, which ends the blocked MessageBox.Show;
        /// bAutoClose lets Show report None. If the user already answered, no window is found and
        /// only the timer is disposed.
        /// </summary>
        void OnTimerElapsed(object state)
        {
            IntPtr mbWnd = FindWindow("#32770", _caption); // lpClassName is #32770(MessageBox)
            if (mbWnd != IntPtr.Zero)
            {
                bAutoClose = true;
                SendMessage(mbWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }

            _timeoutTimer.Dispose();
        }
    }



    /// <summary>
    /// Prints a text file through System.Drawing.Printing. Print opens the file into streamToPrint,
    /// and PrintDocument.Print raises PrintPage once per page, each call continuing the same reader
    /// where the last one stopped. The reader and font are instance state, so one instance must not
    /// print twice at the same time.
    /// </summary>
    public class PrintToPrinter
    {
        //Streamreader for data to be printed.
        private System.IO.StreamReader streamToPrint;

        //Name and path of file to be printed.
        private string filePath;

        //Font that will be used to print the text file.
        private System.Drawing.Font printFont;

        private int fontSize;
        private string fontName = "";

        //If not specified then use default printer
        private string selectPrinter;

        /// <summary>
        /// Empty SP uses the default printer; an empty FontName and a FontSize of 0 fall back to
        /// Courier New at 10 points in Print.
        /// </summary>
        public PrintToPrinter(String FP, String SP = "", String FontName = "", int FontSize = 0)
        {
            filePath = FP;
            selectPrinter = SP;
            fontName = FontName;
            fontSize = FontSize;
        }

        /// <summary>
        /// Send the text file to print.
        /// </summary>
        public void Print(out String Err)
        {
            Err = "";
            try
            {
                if (!System.IO.File.Exists(filePath))
                {
                    Err = "File Not found '" + filePath +  "'";
                    return;
                }

                //Stream to read from.
                streamToPrint = new System.IO.StreamReader(filePath, Encoding.GetEncoding(Utils.encoding));
 
                // The inner finally closes the file even when font or printer setup throws; the
                // outer catch then turns the exception into Err.
                try
                {
                    //Set the chosen font.
                    printFont = new System.Drawing.Font(fontName == "" ? "Courier New" : fontName, fontSize == 0 ? 10 : fontSize);
                    System.Drawing.Printing.PrinterSettings settings;

                    System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();

                    // A printer name is not checked here; if it doesn't name an installed printer,
                    // the exception from pd.Print lands in Err.
                    if (!String.IsNullOrEmpty(selectPrinter))
                    {
                        settings = new System.Drawing.Printing.PrinterSettings();
                        settings.PrinterName = selectPrinter;
                        pd.PrinterSettings = settings;
                    }

                    //Attach event handler for printing.
                    pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPage);

                    //Print the document.
                    pd.Print();
                }
                finally
                {
                    streamToPrint.Close();
                }
            }
            catch (Exception E)
            {
                Err = E.Message;
            }
        }

        private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
        {
            try
            {
                // An exception while drawing is swallowed, leaving HasMorePages at its default
                // false, so printing ends after this page.
                float linesPerPage = 0;
                float yPos = 0;
                int count = 0;
                float leftMargin = 0;
                float topMargin = ev.MarginBounds.Top;
                string line = null;

                //Calculate the number of lines per page.
                linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);

                //Print each line of the file.
                while (count < linesPerPage &&
                   ((line = streamToPrint.ReadLine()) != null))
                {
                    yPos = topMargin + (count * printFont.GetHeight(ev.Graphics));

                    //Print the line.
                    ev.Graphics.DrawString(line, printFont, System.Drawing.Brushes.Black,
                       leftMargin, yPos, new System.Drawing.StringFormat());

                    count++;
                }

                //If PrintPageEventArgs has more pages to print.
                if (line != null)
                {
                    // PrintDocument raises PrintPage again only while this is true; the loop stops
                    // either on a full page, with the last drawn line still held in line, or at
                    // end of file with line null.
                    ev.HasMorePages = true;
                }
                else
                {
                    ev.HasMorePages = false;
                }

            }
            catch
            {

            }
        }
    }



}



namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Local copy of Excel's calculation-mode enum; TypeIdentifier lets the runtime treat it as the
    /// same type as the interop assembly's enum through type equivalence. The numeric values go to
    /// COM unchanged, so they must stay exactly as written.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlCalculation")]
    public enum XlCalculation
    {
        xlCalculationAutomatic = -4105,
        xlCalculationManual = -4135,
        xlCalculationSemiautomatic = 2,
    }

    /// <summary>
    /// Minimal Workbooks declaration for COM type equivalence, with Add as its only member.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [DefaultMember("_Default")]
    [Guid("000208DB-0000-0000-C000-000000000046")]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// Returns the new workbook as a COM interface; the optional Template travels as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(181)]
        [LCIDConversion(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Excel.Workbook Add([In][Optional][MarshalAs(UnmanagedType.Struct)] object Template);
    }

    /// <summary>
    /// Declared as IDispatch-only, so each member call goes through IDispatch by its DispId, and
    /// only the members listed here can be reached through this type.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00020846-0000-0000-C000-000000000046")]
    public interface Range : IEnumerable
    {
        [DispId(136)]
        object HorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(136)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(136)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Default indexer with DispId 0, taking a row and a column; both arguments are optional
        /// VARIANTs, and the value read or written is a VARIANT as well.
        /// </summary>
        [IndexerName("_Default")]
        [DispId(0)]
        object this[[Optional][MarshalAs(UnmanagedType.Struct)][In] object RowIndex, [Optional][In][MarshalAs(UnmanagedType.Struct)] object ColumnIndex] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)][DispId(0)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][DispId(0)][param: In][param: Optional][param: MarshalAs(UnmanagedType.Struct)] set; }

        [DispId(146)]
        Microsoft.Office.Interop.Excel.Font Font
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(146)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// NumberFormat, ColumnWidth and HorizontalAlignment are object-typed VARIANT properties,
        /// so any boxed value compiles and only Excel decides at run time whether it is accepted.
        /// </summary>
        [DispId(193)]
        object NumberFormat
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(193)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: MarshalAs(UnmanagedType.Struct)]
            [DispId(193)]
            [param: In]
            set;
        }

        [DispId(242)]
        object ColumnWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(242)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(242)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(564)]
        void Merge([Optional][In][MarshalAs(UnmanagedType.Struct)] object Across);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(235)]
        object Select();

        /// <summary>
        /// Value2 reads and writes cell values as VARIANTs; the COM marshaller converts whatever
        /// managed type is assigned.
        /// </summary>
        [DispId(1388)]
        object Value2
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1388)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1388)]
            [param: MarshalAs(UnmanagedType.Struct)]
            [param: In]
            set;
        }
    }

    /// <summary>
    /// Font is reached through Range.Font and exposes Bold and Size as VARIANT properties called
    /// through IDispatch.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("0002084D-0000-0000-C000-000000000046")]
    public interface Font
    {
        [DispId(96)]
        object Bold
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(96)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(96)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(104)]
        object Size
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(104)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(104)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}
