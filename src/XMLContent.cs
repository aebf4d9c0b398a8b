/*
 * Reads the "France" configuration section, where each value has the form "Name/X/Y", and turns
 * every entry into a City. The coordinates are parsed with the invariant culture. The constructor
 * loads the list at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Linq;

namespace ArmyProject
{
    class City
    {
        private string _Name;
        private float _posX;
        private float _posY;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public float posX
        {
            get { return _posX; }
            set { _posX = value; }
        }
        public float posY
        {
            get { return _posY; }
            set { _posY = value; }
        }
    }
    class XMLContent
    {
        private List<City> _Cities;
        public List<City> Cities
        {
            get { return _Cities; }
            set { _Cities = value; }
        }
        public XMLContent()
        {
            Cities = new List<City>();
            LoadCities();
        }

        private void LoadCities()
        {
            var appSection = ConfigurationManager.GetSection("France") as NameValueCollection;
            string value;
            foreach (string key in appSection.AllKeys)
            {
                // Only the first value stored under each key is used.
                value = appSection.GetValues(key).FirstOrDefault();
                Cities.Add(new City 
                {
                    Name = getCitieName(value),
                    posX = getPosX(value),
                    posY = getPosY(value)
                });
            }
        }
        private float getPosX(string value)
        {
            int debut = value.IndexOf("/");
            // For "Paris/2.35/48.85" the first slash is at 5 and the second at 10, so the
            // substring starts at 6 with length 4, giving "2.35".
            string changed = value.Substring(debut + 1, value.IndexOf("/", debut + 1) - debut - 1);
            // The invariant culture always reads a dot as the decimal separator, whatever the
            // system locale.
            float result = float.Parse(changed, CultureInfo.InvariantCulture.NumberFormat);
            return result;
        }
        private float getPosY(string value)
        {
            int debut = value.IndexOf("/");
            debut = value.IndexOf("/", debut + 1);
            // For the same example the second slash is at 10, so everything from 11 to the end,
            // "48.85", is read.
            string changed = value.Substring(debut + 1, value.Length - 1 - debut);
            float result = float.Parse(changed, CultureInfo.InvariantCulture.NumberFormat);
            return result;
        }
        private string getCitieName(string value)
        {
            if (value == null)
                return "Undefined";
            string result = "";
            // A value starting with a slash, such as "/2.35/48.85", gives an empty name and
            // becomes "Undefined".
            if ((result = value.Substring(0, value.IndexOf("/", 0))) == "")
                return "Undefined";
            else
                return result;
        }
    }
}
