using System;

namespace SPDS.NET
{
    /// <summary>
    /// Properties for layer
    /// </summary>
    public class LayerPropClass
    {
        /// <summary>
        /// The default handle of 0 marks "use the current layer", as IsCurrent reports.
        /// </summary>
        public LayerPropClass()
        {
            Handle = 0L;
            Name = MainClass.lang.Common.CurrentLayer;
        }

        /// <summary>
        /// Constructor 1
        /// </summary>
        /// <param name="copy">Object</param>
        public LayerPropClass(LayerPropClass copy)
        {
            Handle = copy.Handle;
            Name = copy.Name;
        }

        /// <summary>
        /// Constructor by name
        /// </summary>
        /// <param name="name">Layer name</param>
        public LayerPropClass(string name)
        {
            long hndl = 0L;
            // An unknown layer name falls back to the current-layer marker rather than keeping the
            // given name.
            if (SupportClass.GetLayerHandle(name, ref hndl))
            {
                Handle = hndl;
                Name = name;
            }
            else
            {
                Handle = 0L;
                Name = MainClass.lang.Common.CurrentLayer;
            }
        }

        /// <summary>
        /// Handle of layer
        /// </summary>
        public long Handle { get; set; }
        /// <summary>
        /// Name of layer
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Shows - is current style layer set
        /// </summary>
        public bool IsCurrent { get { return Handle == 0L; } }
        
        public override string ToString()
        {
            return "Name " + Name + "; Handle " + Handle.ToString();
        }
    }
}
