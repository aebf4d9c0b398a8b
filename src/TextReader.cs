/*
 * Returns successive pieces of a string up to a breakpoint character, with the public Index as its
 * cursor.
 */
namespace ArmyProject
{
    /// <summary>
    /// Inside namespace ArmyProject this name hides System.IO.TextReader, which is why other files
    /// write that type out in full.
    /// </summary>
    internal class TextReader
    {
        public int Index = 0;
        public int Length { get; set; }

        private string Text;

        public TextReader(string text)
        {
            Text = text;
            Length = text.Length;
        }

        public string ReadUntil(string breakpoint)
        {
            string current_text = "";
            while(true)
            {
                string current = Text[Index].ToString();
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
    }
}
