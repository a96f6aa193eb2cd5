// Stand-in for the UniAndroidPermission plugin: a permission is not granted until it is
// requested, and the request is allowed.
using System;
using System.Collections.Generic;

public enum AndroidPermission { RECORD_AUDIO }

public static class UniAndroidPermission
{
    public static readonly HashSet<AndroidPermission> granted = new HashSet<AndroidPermission>();

    public static bool IsPermitted(AndroidPermission permission) => granted.Contains(permission);

    public static void RequestPermission(AndroidPermission permission, Action onAllow, Action onDeny)
    {
        Console.WriteLine($"permission {permission} asked and allowed");
        granted.Add(permission);
        onAllow();
    }
}
