/*
 * Enumerations that describe a Windows operating system: edition suites, product type, named
 * version, platform family, selected build numbers and processor architecture.
 */
namespace LandeTo.BarcodeReader
{
   using System;

   /// <summary>
   /// Each member is a distinct power of two, so suites combine in one value; SmallBusiness |
   /// Terminal gives 17.
   /// </summary>
   [Flags]
   public enum OSSuites
   {
      None = 0,
      SmallBusiness = 1,
      Enterprise = 2,
      BackOffice = 4,
      Communications = 8,
      Terminal = 16,
      SmallBusinessRestricted = 32,
      EmbeddedNT = 64,
      Datacenter = 128,
      SingleUserTS = 256,
      Personal = 512,
      Blade = 1024,
      EmbeddedRestricted = 2048
   }

   public enum OSProductType
   {
      Invalid = 0,
      Workstation = 1,
      DomainController = 2,
      Server = 3
   }

   /// <summary>
   /// Values are sequential ordinals, not the system's own major and minor version numbers, so Win7
   /// is 14.
   /// </summary>
   public enum OSVersion
   {
      Win32s = 0,
      Win95 = 1,
      Win98 = 2,
      WinME = 3,
      WinNT351 = 4,
      WinNT4 = 5,
      Win2000 = 6,
      WinXP = 7,
      Win2003 = 8,
      WinXPx64 = 9,
      WinCE = 10,
      Vista = 11,
      Win2008 = 12,
      Win2008R2 = 13,
      Win7 = 14
   }

   public enum OSPlatformId
   {
      Win32s = 0,
      Win32Windows = 1,
      Win32NT = 2,
      WinCE = 3
   }

   public enum OSBuildNumber
   {
      None = 0,
      Win2000SP4 = 2195, // Windows 2000 (x86) - Service Pack 4
      WinXPSP2 = 2600, // Windows XP (x86) - Service Pack 2
      Win2003SP1 = 3790 // Windows 2003 Server (x86) - Service Pack 1
   }

   public enum OSArchitecture
   {
      x86 = 0,
      x64 = 1
   }
}
