/*
 * Stores one password in a file named a.dat in the given folder. SavePassword serializes the
 * string with BinaryFormatter, wraps it with DPAPI at machine scope and overwrites the file, and
 * GetPassword reverses those steps. Reading swallows every failure and returns null, so callers
 * cannot tell a missing file from an unreadable one.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using VALVODEX.Core.Media.Models;

namespace VALVODEX.Core.Media
{
    public class PasswordManager
    {
        #region AppFolder

        private const string FileName = "a.dat";
        private readonly string settingFilePath;

        public PasswordManager(string settingFolderPath)
        {
            this.settingFilePath = settingFolderPath + @"\" + FileName;
        }

        #endregion

        #region Public 

        public string GetPassword()
        {
            try
            {
                if (File.Exists(this.settingFilePath))
                {
                    using (var br = new BinaryReader(new FileStream(this.settingFilePath, FileMode.Open)))
                    {
                        var length = (int) br.BaseStream.Length;
                        // A file of 0 or 1 byte is treated as empty; the cast throws if the data
                        // is not a string, and the catch turns that into null.
                        if (length > 1) return (string) this.UnprotectData(br.ReadBytes(length));
                    }
                }
            }
            catch
            {
                // ignored
            }

            return null;
        }

        public void SavePassword(string password)
        {
            // Null is saved as an empty string.
            var protectedData = this.ProtectData(password ?? "");
            // FileMode.Create truncates any earlier file, so only the latest password is kept;
            // exceptions here are not caught.
            using (var bw = new BinaryWriter(new FileStream(this.settingFilePath, FileMode.Create)))
            {
                bw.Write(protectedData, 0, protectedData.Length);
            }
        }

        #endregion

        #region Utils

        private byte[] ProtectData(object data)
        {
            var ms = new MemoryStream();
            var binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(ms, data);
            // LocalMachine scope ties the bytes to this machine rather than to the current user,
            // and no extra entropy is passed.
            return ProtectedData.Protect(ms.ToArray(), null, DataProtectionScope.LocalMachine);
        }

        private object UnprotectData(byte[] protectedData)
        {
            var target = ProtectedData.Unprotect(protectedData, null, DataProtectionScope.LocalMachine);
            var ms = new MemoryStream(target);
            var binaryFormatter = new BinaryFormatter { Binder = new StringOnlyBinder() };
            return binaryFormatter.Deserialize(ms);
        }

        /// <summary>
        /// Only plain strings may be read back; any other type is rejected.
        /// </summary>
        private sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Every type name the formatter asks to resolve is refused, and the resulting
                // exception reaches the catch in GetPassword.
                throw new SerializationException("Unexpected type in password data.");
            }
        }

        #endregion
    }
}
