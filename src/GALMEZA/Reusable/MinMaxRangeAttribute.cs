using System;

namespace GALMEZA.Reusable
{
    /// <summary>
    /// Marks a RangedFloat field with the bounds of its inspector slider; only the editor drawer
    /// reads them, so nothing is kept at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxRangeAttribute : Attribute
    {
        public MinMaxRangeAttribute(float min, float max)
        {
        }
    }
}
