/*
 * Abstract base that holds an entity type tag and a scale. Browsable(false) keeps both out of
 * property grids, and XmlIgnore keeps XmlSerializer from writing either.
 */
namespace SPDS.NET.Entities.Ver2019
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    public abstract class BaseEntityClass
    {
        #region [Property Field] === EntityType ========================================================================

        [Browsable(false)]
        [XmlIgnore]
        public EntityTypeEnum EntityType { get; set; }

        #endregion

        #region [Property Field] === Scale =============================================================================

        /// <summary>
        /// Virtual, so a subclass can replace how scale is stored or computed.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual double Scale { get; set; }

        #endregion
    }
}
