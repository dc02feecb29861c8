using System;

namespace VALVODEX.Core.Media
{
    /// <summary>
    /// Names the key of setting.ini that a property is kept under; Ignore keeps it out of the file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IniFilePropertyAttribute : Attribute
    {
        public string Key { get; set; }

        public bool Ignore { get; set; }
    }
}
