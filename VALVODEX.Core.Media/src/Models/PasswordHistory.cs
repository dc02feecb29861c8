/*
 * Keeps the last three password saves in an INI History section, newest first, each stored as a
 * PBKDF2 hash joined to its save time. AddSaveLog shifts the slots and stores a new entry. The
 * other members parse only the newest slot to answer whether a log exists, when it was saved and
 * whether a password matches it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace VALVODEX.Core.Media.Models
{
    [IniFileSection(Name = "History")]
    public class PasswordHistory
    {
        [IniFileProperty(Key = "history.p1")]
        public string SaveLog1 { get; set; }

        [IniFileProperty(Key = "history.p2")]
        public string SaveLog2 { get; set; }

        [IniFileProperty(Key = "history.p3")]
        public string SaveLog3 { get; set; }

        public PasswordHistory() 
        {
        }

        /// <summary>
        /// The hash is salted with savedTime, so that exact time must be reused to check a password
        /// later.
        /// </summary>
        public void AddSaveLog(DateTime savedTime, string password)
        {
            var saveLog = new SaveLog(savedTime, this.GetPasswordHash(password, savedTime));
            
            // Slots are shifted oldest first so that none is overwritten before it is copied; the
            // old SaveLog3 is dropped.
            this.SaveLog3 = this.SaveLog2;
            this.SaveLog2 = this.SaveLog1;
            this.SaveLog1 = saveLog.HistoryString;
        }      

        public DateTime? LatestSavedTime
        {
            get { return this.GetSaveLog1()?.SavedTime; }
        }

        private SaveLog GetSaveLog1()
        {
            return SaveLog.ConvertFrom(this.SaveLog1);
        }

        private SaveLog GetSaveLog2()
        {
            return SaveLog.ConvertFrom(this.SaveLog2);
        }

        private SaveLog GetSaveLog3()
        {
            return SaveLog.ConvertFrom(this.SaveLog3);
        }

        public bool ExistsLog()
        {
            return this.GetSaveLog1() != null;
        }

        public bool EqualsToLatestPassword(string password)
        {
        	var saveLog = this.GetSaveLog1();
            // A newest slot that is empty or malformed yields no entry, so no password matches.
            if (saveLog == null) return false;

        	return this.GetPasswordHash(password, saveLog.SavedTime).Equals(saveLog.PasswordHash);
        }

        private string GetPasswordHash(string password, DateTime dateTime)
        {
        	// The salt is the decimal tick count as UTF-8 text, so it changes with each save time.
        	// 32 bytes of PBKDF2-SHA256 at 1000 iterations give 44 Base64 characters, or 43 once
        	// the single '=' pad is removed.
        	var salt = Encoding.UTF8.GetBytes(dateTime.Ticks.ToString());
        	var key = new Rfc2898DeriveBytes(password, salt, 1000, HashAlgorithmName.SHA256);

            return Convert.ToBase64String(key.GetBytes(32)).Replace("=", "");
        }

        private class SaveLog
        {
            private SaveLog() { 
            }

            public SaveLog(DateTime savedTime, string passwordHash)
            {
                this.SavedTime = savedTime;
                this.PasswordHash = passwordHash;
            }

            public static SaveLog ConvertFrom(string historyString)
            {
                try
                {
                    if (!string.IsNullOrEmpty(historyString) && historyString.IndexOf('@') >= 0)
                    {
                        // Base64 never contains '@', so items[0] is the hash and items[1] the
                        // ticks; a bad or out-of-range tick count throws, and the catch returns
                        // null.
                        var items = historyString.Split('@');
                    
	                    return new SaveLog
	                    {
	                        PasswordHash = items[0],
	                        SavedTime = new DateTime(long.Parse(items[1]))
	                    };
                    }
                }
                catch
                {
                    // Ignore
                }

                return null;
            }

            public DateTime SavedTime { get; set; }

            public string PasswordHash { get; set; }

            public string HistoryString 
            { 
                get { return $"{this.PasswordHash}@{this.SavedTime.Ticks}"; } 
            }
        }
    }
}
