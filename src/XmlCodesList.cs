using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace ArmyProject
{
    /// <summary>
    /// Pulls city names out of the XML as lowercase text by string scanning rather than with an XML
    /// parser.
    /// </summary>
    internal class XmlCodesList
    {
        private string FileFullContent;
        private List<string> Liste = new List<string>();

        public List<List<string>> Searcher(string xmlFile)
        {
            List<List<string>> Storage = new List<List<string>>();

            //Get the full path of the file
            string myDir = Directory.GetCurrentDirectory();
            string myFile = xmlFile; //name of file
            // The working directory is added in front of a path the caller may already have built
            // from it.
            string fullPath = myDir + myFile;

            //get the file size and count how big it is
            FileInfo f = new FileInfo(fullPath);
            Debug.WriteLine("file size in bytes {0}", f.Length);

            //create a bit array or what not
            byte[] fileContents = new byte[f.Length];

            using (FileStream fstream = File.OpenRead(fullPath))
            {
                // A file over 2 GB overflows the (int) cast.
                fstream.Read(fileContents, 0, (int)f.Length); //place the file stream into memory
            }

            //decode the byte array of the entire file and place it into a string
            FileFullContent = Encoding.Default.GetString(fileContents).ToLower();
            int size = 0;
            // size is passed by value and never read afterwards, so it has no effect.
            DecodeCity(Storage, size);
            size += Liste.Count;
            return Storage;
        }

        /// <summary>
        /// All names end up in one list, and that list is only stored when it holds at least 2
        /// names.
        /// </summary>
        private void DecodeCity(List<List<string>> Storage, int size)
        {
            int begin = FileFullContent.IndexOf("cityname");
            string contents = "";
            int save = 0;
            // IndexOf returns -1 when no "cityname" is left, which ends the loop.
            while (begin != -1)
            {
                save = 0;
                contents = "";
                // The +10 skips "cityname" (8 characters) plus two more before the value, which
                // runs up to the next '<'.
                for (int i = begin + 10; FileFullContent[i] != '<'; i = i + 1)
                {
                    contents = contents + FileFullContent[i];
                }
                try
                {
                    // When a tag is missing, IndexOf gives -1 and Substring throws; the catch
                    // leaves the text partly trimmed.
                    FileFullContent = FileFullContent.Substring(FileFullContent.IndexOf("<recruitment"));
                    FileFullContent = FileFullContent.Substring(FileFullContent.IndexOf("<units"));
                    FileFullContent = FileFullContent.Substring(FileFullContent.IndexOf("<subculture"));
                }
                catch (System.ArgumentOutOfRangeException)
                {
                }
                // The search starts past index 0, where the name just read stays when a tag is missing.
                save = FileFullContent.IndexOf("cityname", 1);
                // A name is kept only if the next "cityname" falls within the first 1/80 of the
                // remaining text. For example, with 8000 characters left, the next one must be
                // before index 100.
                if (save * 80 < FileFullContent.Length && contents.Length > 0)
                {
                    Liste.Add(contents);
                }
                // The text is cut where the next name starts, so begin is 0 then, or -1 at the end.
                FileFullContent = FileFullContent.Substring(save < 0 ? 0 : save);
                begin = FileFullContent.IndexOf("cityname");
            }
            if (Liste.Count > 1)
            {
                List<string> ListeTemp = new List<string>(Liste);
                Storage.Add(ListeTemp);
                Liste.Clear();
            }
        }

        public List<string> ExceptionCities()
        {
            List<string> NewList = new List<string>();
            foreach (var line in File.ReadLines("Cities/NoCities.txt"))
            {
                NewList.Add(line);
            }
            return NewList;
        }
    }
}
