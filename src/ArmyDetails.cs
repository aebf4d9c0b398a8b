/*
 * Holds army records as plain string properties and a list wrapper that controls its own binary
 * serialization. SerializableArm writes its whole list as one value under the key "ArmDetails" in
 * GetObjectData and reads it back from the same key in its SerializationInfo constructor, so the
 * two key strings must stay equal. ArmyDetails has no custom logic and is serialized field by
 * field through its Serializable attribute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ArmyProject
{
    [Serializable]
    public partial class ArmyDetails
    {
        private string _Name;
        private string _Maj;
        private string _Citie;
        private string _State;
        private string _Chef;
        private string _Countrie;
        private string _Province;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Maj
        {
            get { return _Maj; }
            set { _Maj = value; }
        }
        public string Citie
        {
            get { return _Citie; }
            set { _Citie = value; }
        }
        public string State
        {
            get { return _State; }
            set { _State = value; }
        }
        public string Chef
        {
            get { return _Chef; }
            set { _Chef = value; }
        }
        public string Countrie
        {
            get { return _Countrie; }
            set { _Countrie = value; }
        }
        public string Province
        {
            get { return _Province; }
            set { _Province = value; }
        }
    }
    [Serializable]
    public partial class SerializableArm : ISerializable
    {
        /// <summary>
        /// Armies can be replaced through its setter, and the list constructor stores whatever it
        /// is given, including null.
        /// </summary>
        private List<ArmyDetails> _Armies;
        public List<ArmyDetails> Armies
        {
            get
            {
                return _Armies;
            }
            set
            {
                _Armies = value;
            }
        }
        public SerializableArm()
        {
            Armies = new List<ArmyDetails>();
        }
        /// <summary>
        /// Keeps the caller's list itself, not a copy, so changes made through either reference are
        /// shared.
        /// </summary>
        public SerializableArm(List<ArmyDetails> tmp)
        {
            Armies = tmp;

        }
        public SerializableArm(ArmyDetails tmp)
        {
            Armies = new List<ArmyDetails>();
            Armies.Add(tmp);

        }
        /// <summary>
        /// The formatter calls this when deserializing, and the cast requires the value stored
        /// under "ArmDetails" to be a List&lt;ArmyDetails&gt;.
        /// </summary>
        public SerializableArm(SerializationInfo info, StreamingContext ctxt)
        {
            Armies = (List<ArmyDetails>)info.GetValue("ArmDetails", typeof(List<ArmyDetails>));
        }
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("ArmDetails", this.Armies);
        }
    }
}
