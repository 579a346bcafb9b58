/*
 * Result row holding a nullable version and a byte-array definition.
 */
namespace AlriLio.EF
{
    using System;
    
    public partial class sp_helpdiagramdefinition_Result
    {
        public Nullable<int> version { get; set; }
        public byte[] definition { get; set; }
    }
}
