/*
 * Keeps a static list of Bluetooth devices and sorts it so that higher ble_statu values come
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class s_bluetooth : MonoBehaviour
{
    public static AndroidJavaObject javaClass = null;
    public static List<bluetooth_item> bluetooth_list = new List<bluetooth_item>();
    public class bluetooth_item
    {
        public string ble_name { get; set; }
        public string ble_address { get; set; }
        public int ble_statu { get; set; }
    }
    /// <summary>
    /// 列表排序号。已连接设备优先
    /// </summary>
    public static void bluetooth_list_sort()
    {
        // Negating CompareTo gives descending order. List.Sort is not stable, so devices with the
        // same status may change order.
        bluetooth_list.Sort((x, y) => -x.ble_statu.CompareTo(y.ble_statu));
    }
}
