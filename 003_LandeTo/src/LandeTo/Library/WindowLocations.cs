/*
 * Positions along the bottom edge, numbered from 1, so 0 names no member.
 */
namespace LandeTo.Library
{
   public enum WindowLocations
   {
      BottomLeft=1,
      BottomRight=2,
      BottomCenter=3
   }
}
