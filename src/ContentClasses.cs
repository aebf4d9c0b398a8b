/*
 * Declares the data types the windows share: the XML-serialised army list, the per-army history
 * wrapper, and the plain display rows bound by the alarm, update-link, code and chat lists. None
 * of the display classes raises change notifications, so a changed property reaches the screen
 * only when its binding is refreshed or the row is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml.Serialization;

namespace ArmyProject
{
    #region DataArmy

    [Serializable] //Ceci est pour le fichier xml
    [XmlRoot("ArmyList")] //Ceci est pour le fichier xml
    public class ArmyList
    {
        /// <summary>
        /// Each Army is written as an &lt;Army&gt; element inside an &lt;ArmyArray&gt; element,
        /// under the &lt;ArmyList&gt; root.
        /// </summary>
        [XmlArray("ArmyArray"), XmlArrayItem(nameof(Army), typeof(Army))]
        public List<Army> ListArmy = new List<Army>();
    }

    public partial class SerializableArm
    {
        public string Description;

        /// <summary>
        /// Armies is a new list filled from details in array order, so details[0] becomes the entry
        /// that the alarm and sorting code read through First() and Armies[0]. Later changes to the
        /// array itself leave the list untouched.
        /// </summary>
        public SerializableArm(ArmyDetails[] details, string description)
        {
            this.Armies = new List<ArmyDetails>();
            Armies.AddRange(details);
            this.Description = description;
        }
    }

    [Serializable]
    public class Army
    {
        public string Name { get; set; }
        public ArmyDetails Details { get; set; }
    }
    #endregion

    #region Details Of Army
    public partial class ArmyDetails
    {
        public string Prestige { get; set; }
        public string Link { get; set; }
        public string Troops { get; set; }
        public string Cout { get; set; }
        public string InfoPerso { get; set; }
    }
    #endregion

    #region Display Class
    /// <summary>
    /// One row of the alarm list; MakeAlarms fills it, and the update tab copies its fields.
    /// </summary>
    public class AlarmDetails
    {
        public string Nom { get; set; }
        public string Description { get; set; }
        public string Cout { get; set; }
        public string IdImage
        {
            get { return ("pack://siteoforigin:,,,/Icons/Alarm_BoxIcon.png"); }
        }
        /// <summary>
        /// The army's link, which the update tab opens.
        /// </summary>
        public string link { get; set; }//lien
        /// <summary>
        /// Parchment holds a colour as a hex string, while Background holds a Brush.
        /// </summary>
        public string Parchment { get; set; }//parchemin
        public string Troops { get; set; } //troupe
        public Brush Background { get; set; } //background
    }
    public class LinkTabVisuData
    {
        //Link et nom de l'armée
        public string ArmyName { get; set; }
        /// <summary>
        /// Both image properties return fixed icon paths that are the same for every row.
        /// </summary>
        public string ImageState => ("pack://siteoforigin:,,,/Icons/TabLink_None.png");
        //Description de lien
        public string Maj { get; set; }
        //link
        public string Link { get; set; }

        //Image background
        public Brush Bg { get; set; }
        //image troups
        public string Troops { get; set; }
        public string Cout { get; set; }
        //Logo validation
        public string ImageValidate => ("pack://siteoforigin:,,,/Icons/TabLink_Validate.png");
    }
    public class CodesVisuData
    {
        public string CodeColor { get; set; }
        public string CodeName { get; set; }
        public string CodeNation { get; set; }
    }
    #endregion
    #region Interfaces
    public interface EnumerableInterface
    {

    }
    #endregion

    #region Chat & Following
    /// <summary>
    /// Inside namespace ArmyProject, the bare name MultiBinding means this class and not the WPF
    /// MultiBinding of System.Windows.Data.
    /// </summary>
    public class MultiBinding
    {
        public string WhoSend { get; set; }
        public string MessageDescription { get; set; }
        public string Grade { get; set; }
    }
    #endregion
}
