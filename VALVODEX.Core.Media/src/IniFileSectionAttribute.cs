using System;

namespace VALVODEX.Core.Media
{
    /// <summary>
    /// Names the section of setting.ini that a model class is kept in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IniFileSectionAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
