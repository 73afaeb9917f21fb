// Stand-in for the licence protection library (clsProtectCS over the native Cli_LP.dll) and its activation server.
// It always refuses: the copy is never activated, the trial is always expired, and LPEndApplication ends the process.
// No key, file, setting or date changes that.
using System;
using System.Text;

public static class clsProtectCS
{
    public static void SetDllPathLP(string path) { }
    public static void SetModeLP(int mode) { }
    public static void SetLicenseFilePathLP(string path) { }
    public static void SetKeyFilePathLP(string path) { }
    public static void SetMessagesFileName(string path) { }
    public static void SetActivationServiceURL(string url) { }
    public static void SetProductVersionIdLP(int id) { }
    public static void SetTrialDaysLP(int days) { }

    // The activation server can't be reached, so no activation happens.
    public static void ActivateWithTrialDialogsLP(string product, int trialDays, string caption) { }

    public static int LPIsActivated() { return 0; }
    public static int IsOnlineActivatedLP() { return 0; }
    public static int LPIsExpired(int trialDays) { return 1; }
    public static int GetDaysLeftLP(int trialDays) { return 0; }
    public static int ValidateLicenseLP(int online) { return 1; }
    public static string LoadStringLP(int code) { return "Application not activated."; }

    public static void GetLicenseProductInfoLP(StringBuilder productId, StringBuilder name, StringBuilder version, ref int timeDuration, ref int runCount, ref int runCountsLeft, ref int hours, ref int usageHoursLeft) { }

    public static bool GetLicenseModuleInfoLP(StringBuilder module, StringBuilder moduleName, StringBuilder version, ref int timeDuration, ref int runCount, ref int runCountsLeft, ref int hours, ref int usageHoursLeft) { return false; }

    public static void LPEndApplication()
    {
        Environment.Exit(0);
    }
}
