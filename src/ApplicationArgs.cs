/*
 * Reads named options either from the process command line or from one space-separated string, and
 * answers queries for a session number with its date, a transaction file name, a working
 * directory, a transaction source and destination, and a flag. Every query goes through
 * isExistsArg, which scans the stored tokens in order and stops at the first match.
 * BuildSessionNumCmdLine writes the session options in the same key=value form, so its output can
 * be read back through the string constructor.
 */
using System;

namespace Utils
{
    /// <summary>
    /// arguments
    /// </summary>
    public class ApplicationArgs
    {
        // session number
        private const String SESSION_NUMBER = "A";
        // session number and date
        private const String SESSION_NUMBER_DATE = "ADT";
        private const String ASHRAITWS = "/AshraitWS";
        // tran file name
        private const String TRAN_FILE_NAME = "TR";
        // WD working directory
        private const String WORKING_DIRECTORY = "WD";
        // tran source
        private const String TRAN_SOURCE = "TS";
        // tran dest
        private const String TRAN_DEST = "TD";
        /// <summary>
        /// Tokens are kept exactly as given, and every query rescans the whole array instead of
        /// parsing it once.
        /// </summary>
        private String[] _args;

        /// <summary>
        /// constructor
        /// </summary>
        public ApplicationArgs()
        {
            // The first element is the executable path, which is scanned like any other token.
            _args = Environment.GetCommandLineArgs();
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="args"></param>
        public ApplicationArgs(String args)
        {
            // Consecutive spaces give empty tokens, which never match because they have no equals
            // sign and no name is empty. A value containing a space is split into separate tokens,
            // so only its first part is found.
            _args = args.Split(' ');
        }

        /// <summary>
        /// is the arg exists
        /// </summary>
        /// <returns></returns>
        private bool isExistsArg(String name, ref String value)
        {
            // The loop returns on the first match, so when a key is repeated the earliest token
            // wins.
            foreach (String strKeyVal in _args)
            {
                if (strKeyVal.IndexOf("=") >= 0)
                {
                    // Single quotes around the whole token are removed before splitting. A token
                    // with more than one equals sign splits into more than two parts and is
                    // skipped, so a value cannot itself contain an equals sign.
                    String[] keyVal = strKeyVal.Trim('\'').Split('=');
                    // The key is upper-cased and trimmed and may carry a leading slash, so for
                    // name TR both tr=x.dat and /TR=x.dat match and give x.dat. Only an
                    // all-uppercase name can match in this branch.
                    if (keyVal.Length == 2 && (keyVal[0].ToUpper().Trim() == name ||
                        keyVal[0].ToUpper().Trim() == ("/" + name)))
                    {
                        value = keyVal[1].Trim();
                        return true;
                    }
                }
                else if (strKeyVal == name)
                {
                    value = name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// is session number
        /// </summary>
        /// <param name="sessionNumber"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool IsSessionNumberReq(ref long sessionNumber, ref DateTime dt)
        {
            String sessionNum = "";
            String sDt = "";
            // Both A and ADT must be present; if either is missing, sessionNumber and dt are left
            // unchanged and the result is false.
            if (isExistsArg(SESSION_NUMBER, ref sessionNum) && isExistsArg(SESSION_NUMBER_DATE, ref sDt))
            {
                // TryParse writes 0 to sessionNumber on failure, so the caller's value is
                // overwritten even when false is returned. For A=15 the result is 15.
                if (!long.TryParse(sessionNum, out sessionNumber))
                {
                    return false;
                }
                // The date must be exactly eight digits, year then month then day; on failure dt
                // becomes DateTime.MinValue and the result is false.
                if (DateTime.TryParseExact(sDt, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None,
                                                      out dt))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// build command-line
        /// </summary>
        /// <param name="sessionNum"></param>
        /// <param name="dt"></param>
        /// <param name="WD"></param>
        /// <returns></returns>
        public String BuildSessionNumCmdLine(long sessionNum, DateTime dt, String WD = "")
        {
            String _WD = "";
            if (!String.IsNullOrEmpty(WD))
            {
                // For WD=C:\out and session 15 the result is WD=C:\out A=15 ADT= followed by the
                // eight-digit date. A null or empty directory drops the WD part and its trailing
                // space.
                _WD = "WD=" + WD + " ";
            }
            return _WD + "A=" + sessionNum.ToString() + " ADT=" + dt.ToString("yyyyMMdd");
        }

        /// <summary>
        /// gets the AshraitWS flag
        /// </summary>
        public bool AshraitWS
        {
            get
            {
                String val = "";
                // The constant already holds a slash and mixed case, so only a token exactly equal
                // to /AshraitWS is found. The value found is discarded.
                return isExistsArg(ASHRAITWS, ref val);
            }
        }

        /// <summary>
        /// is tran file name exists
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool isTranFileName(ref String fileName)
        {
            // fileName stays null when TR is absent; a bare TR token sets it to TR itself.
            fileName = null;
            if (!isExistsArg(TRAN_FILE_NAME, ref fileName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// is working directory exists
        /// </summary>
        /// <param name="wd"></param>
        /// <returns></returns>
        public bool isWorkingDirectory(ref String wd)
        {
            // Unlike isTranFileName, the absent case leaves an empty string rather than null.
            wd = "";
            if (!isExistsArg(WORKING_DIRECTORY, ref wd))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// get tran source
        /// </summary>
        public String TranSource
        {
            get
            {
                String sorc = "";
                // An absent TS and an empty TS= both give an empty string, so callers cannot tell
                // the two apart.
                if (isExistsArg(TRAN_SOURCE, ref sorc))
                {
                    return sorc;
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// get tran dest
        /// </summary>
        public String TranDest
        {
            get
            {
                String dest = "";
                // Same lookup as TranSource, using the TD key.
                if (isExistsArg(TRAN_DEST, ref dest))
                {
                    return dest;
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
