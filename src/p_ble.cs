/*
 * Compares a Bluetooth UUID from settings with one found in a scan, ignoring case.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
public class p_ble : MonoBehaviour {
    public static string FullUUID(string uuid)
    {
        // Only 4-character short UUIDs are expanded with the Bluetooth base UUID, so "fff0"
        // becomes "0000fff0-0000-1000-8000-00805f9b34fb"; any other string is returned unchanged.
        if (uuid.Length != 4)
        {
            return uuid;
        }
        return "0000" + uuid + "-0000-1000-8000-00805f9b34fb";
    }
    public static bool _isEqual(string _curUUID, string _scanUUID)
    {
        // The scanned UUID must already be in full form, since only the configured one is
        // expanded.
        string uuid = FullUUID(_curUUID).ToLower();
        return _scanUUID.ToLower().Equals(uuid);
    }
}
