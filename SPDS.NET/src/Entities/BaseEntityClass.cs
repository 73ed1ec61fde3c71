/*
 * Abstract base for entity data records that convert to and from the string form kept in extended
 * data. The copy constructor carries over the entity type, version and Correct flag.
 */
using System.Xml.Serialization;

namespace SPDS.NET.Entities
{
    public abstract class BaseEntityClass
    {
        protected BaseEntityClass()
        {
        }
        protected BaseEntityClass(BaseEntityClass copy)
        {
            EntityType = copy.EntityType;
            Version = copy.Version;
            Correct = copy.Correct;
        }

        public abstract void FromXDataString(string[] data);

        /// <summary>
        /// Correct and EntityType are XmlIgnore and hidden from property grids, so XML
        /// serialization restores only Version from this base class.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [XmlIgnore]
        public bool Correct { get; protected set; }
        [System.ComponentModel.Browsable(false)]
        [XmlIgnore]
        public EntityTypeEnum EntityType { get; protected set; }
        [System.ComponentModel.Browsable(false)]
        public int Version { get; set; }
        public abstract string ToXDataString(string delim = null);
    }
}
