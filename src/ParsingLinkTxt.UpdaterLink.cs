/*
 * Reads each line of ./Updater/link.txt and cuts it at its first '|' character, with Index as a
 * cursor into the current text; the cursor goes back to 0 for every line.
 */
using System.IO;
using System;

namespace ArmyProject
{
    /// <summary>
    /// Reads ./Updater/link.txt; ReadLines throws if the file is missing.
    /// </summary>
    internal partial class ParsingLinkTxt
    {
        #region textreader
        private int Index;

        private string TheText;

        public int Length { get; set; }

        public string TextReaderCreator(string text)
        {

            TheText = text;
            Length = text.Length;
            return this.ReadUntil("|");                                  //Return the first line
        }
        /// <summary>
        /// Collects characters from Index up to the breakpoint and leaves Index on the breakpoint.
        /// "abc|def" returns "abc" with Index 3, and a second call returns an empty string at once.
        /// Text without the breakpoint runs past its end and throws IndexOutOfRangeException.
        /// </summary>
        public string ReadUntil(string breakpoint)
        {
            string current_text = "";
            while (true)
            {
                string current = TheText[Index].ToString();
                if (current == breakpoint)
                {
                    return current_text;
                }
                else
                {
                    Index++;
                    current_text = current_text + current;
                }
            }
        }
        #endregion
        #region Parse the File
        private string CleanUpLinkOneLine(string fileData)
        {
            Index = 0; //force reset in case u don't use ReadLines for multiple reading
            return TextReaderCreator(fileData);
        }
        public void ReadLines()//Read one Line
        {
            Index = 0;
            string actualLine = "";
            using (StreamReader sr = new StreamReader(@"./Updater/link.txt"))
            {
                while (sr.Peek() >= 0)
                {
                    actualLine = actualLine + sr.ReadLine();
                    CleanUpLinkOneLine(actualLine);
                    actualLine = "";
                }
            }
        }
        #endregion
    }
}
