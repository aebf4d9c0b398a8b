using System;
using System.Collections.Generic;

namespace ArmyProject
{
    /// <summary>
    /// Orders army names alphabetically, without regard to case.
    /// </summary>
    public class TextComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
