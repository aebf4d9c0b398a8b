using System;
using System.Collections.Generic;

namespace ArmyProject
{
    /// <summary>
    /// The list of codes of the Codes window, saved as XML in ./Codes/codes.
    /// </summary>
    [Serializable]
    public class CodesList
    {
        public List<CodeDetails> ListCodes = new List<CodeDetails>();
    }

    [Serializable]
    public class CodeDetails
    {
        public string CodeName { get; set; }
        public string CodeColor { get; set; }
        public string CodeNation { get; set; }
    }
}
