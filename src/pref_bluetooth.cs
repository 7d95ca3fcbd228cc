/*
 * Runs the Bluetooth device panel. It draws one pref_bluetooth_item row under transparent for each
 * entry of the shared s_bluetooth.bluetooth_list. Start hooks BluetoothController callbacks for
 * found devices, scan end, connect, receive and disconnect. Row buttons come back through
 * pri_connect, which starts a connection only when no listed device is marked connected and
 * otherwise disconnects. A loading overlay covers scanning and connecting, and after connect or
 * disconnect the list is redrawn and bleconnstatucallback is raised, so that delegate must be
 * assigned before those events arrive.
 */
using UnityEngine;
using UnityEngine.UI;

public class pref_bluetooth : MonoBehaviour
{
    public GameObject bluetooth_loadding;
    public Text bluetooth_loadding_text;

    public GameObject bluetooth_item;

    public Transform transparent;

    private GameObject obj;

    public BluetoothController blecontrol;

    /// <summary>
    /// connName and connAdd keep the row the user last pressed; the connect callback uses connAdd
    /// to find the device to mark.
    /// </summary>
    private string connName = string.Empty;
    private string connAdd = string.Empty;

    public delegate void ble_recive_callback();
    public ble_recive_callback blerecivecallback;

    public delegate void ble_conn_statu_callback();
    public ble_conn_statu_callback bleconnstatucallback;

    // Use this for initialization
    void Start()
    {
        load_data_all();
        // add_data shades the new row by the list's last index, which fits only if the controller
        // has already put the item into bluetooth_list.
        blecontrol._onfindcallback = delegate (s_bluetooth.bluetooth_item item)
        {
            add_data(item);
        };
        blecontrol._onfindovercallback = delegate ()
        {
            closeLoadding();
        };
        blecontrol._onconncallback = delegate ()
        {
            foreach (var v in s_bluetooth.bluetooth_list)
            {
                // Matches by address, so of two devices with one name the connected one is marked.
                if (v.ble_address.Equals(connAdd))
                {
                    v.ble_statu = 1;
                    break;
                }
            }
            closeLoadding();
            // The list is sorted and then redrawn from scratch so the rows follow the new order
            // and show the new status.
            s_bluetooth.bluetooth_list_sort();
            load_data_all();
            bleconnstatucallback();
        };
        blecontrol._onrecivecallback = delegate (string data)
        {
            // The received data string is not passed on; listeners get only the signal.
            blerecivecallback();
        };
        blecontrol._ondisconncallback = delegate ()
        {
            blecontrol.showToast("已断开连接！");
            // Disconnect clears the whole list, found and connected devices alike, so the panel
            // stays empty until the next scan.
            s_bluetooth.bluetooth_list.Clear();
            load_data_all();
            bleconnstatucallback();
            closeLoadding();
        };
    }

    public void load_data_all()
    {
        // The child count is read once; Destroy only takes effect at the end of the frame, so
        // indices stay valid through the loop.
        int t_obj_length = transparent.childCount;
        for (int i = 0; i < t_obj_length; i++)
        {
            Destroy(transparent.GetChild(i).gameObject);
        }
        // Without a row prefab the old rows are still removed, so the panel ends up empty.
        if (bluetooth_item == null)
        {
            return;
        }
        if (s_bluetooth.bluetooth_list.Count > 0)
        {
            for (int i = 0; i < s_bluetooth.bluetooth_list.Count; i++)
            {
                s_bluetooth.bluetooth_item cur = s_bluetooth.bluetooth_list[i];
                obj = GameObject.Instantiate(bluetooth_item) as GameObject;
                // Rows alternate two greys, 0.75 at even indices and 0.85 at odd ones.
                if (i % 2 == 0)
                {
                    obj.GetComponent<Image>().color = new Color(0.75f, 0.75f, 0.75f);
                }
                else
                {
                    obj.GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
                }
                obj.transform.SetParent(transparent);
                obj.GetComponent<pref_bluetooth_item>().t_driveName = cur.ble_name;
                obj.GetComponent<pref_bluetooth_item>().t_driveAddress = cur.ble_address;
                obj.GetComponent<pref_bluetooth_item>().t_driceStatu = cur.ble_statu;
                obj.GetComponent<pref_bluetooth_item>().initData();
                // Each row passes back its own name, address and requested state, where 1 means
                // connect and 0 means disconnect.
                obj.GetComponent<pref_bluetooth_item>().btnConnet = delegate (string name, string address, int state)
                {
                    connName = name;
                    connAdd = address;
                    pri_connect(name, address, state);
                };
            }
        }
    }

    private void add_data(s_bluetooth.bluetooth_item item)
    {

        obj = GameObject.Instantiate(bluetooth_item) as GameObject;
        // The new row is the list's last entry: it is shaded by that index, as load_data_all does.
        if ((s_bluetooth.bluetooth_list.Count - 1) % 2 == 0)
        {
            obj.GetComponent<Image>().color = new Color(0.75f, 0.75f, 0.75f);
        }
        else
        {
            obj.GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
        }
        obj.transform.SetParent(transparent);
        obj.GetComponent<pref_bluetooth_item>().t_driveName = item.ble_name;
        obj.GetComponent<pref_bluetooth_item>().t_driveAddress = item.ble_address;
        obj.GetComponent<pref_bluetooth_item>().t_driceStatu = item.ble_statu;
        obj.GetComponent<pref_bluetooth_item>().initData();
        obj.GetComponent<pref_bluetooth_item>().btnConnet = delegate (string name, string address, int state)
         {
             connName = name;
             connAdd = address;
             pri_connect(name, address, state);
         };
    }

    private void pri_connect(string name, string address, int state)
    {
        // A connect request is refused while any listed device has status 1, so at most one
        // connection is attempted at a time.
        if (state == 1)
        {
            bool statu = false;
            foreach (var v in s_bluetooth.bluetooth_list)
            {
                if (v.ble_statu == 1)
                {
                    statu = true;
                    break;
                }
            }
            if (statu)
            {
                blecontrol.showToast("当前已连接设备，请先断开!");
            }
            else
            {
                showLoadding(string.Format("设备{0}连接中...", name));
                blecontrol.showToast("开始连接：" + name + "__" + address);
                blecontrol.connectDevice(name, address);
            }
        }
        else
        {
            // The address passed in is not used here; the controller disconnects on its own terms.
            blecontrol.disconnectDevice();
        }
    }

    public void btn_serch()
    {
        int t_obj_length = transparent.childCount;
        for (int i = 0; i < t_obj_length; i++)
        {
            // Only rows whose item is not connected are removed, so a connected device stays on
            // screen; every child needs a pref_bluetooth_item.
            if (transparent.GetChild(i).GetComponent<pref_bluetooth_item>().t_driceStatu == 0)
            {
                Destroy(transparent.GetChild(i).gameObject);
            }
        }
        // Walking backwards lets RemoveAt drop entries without skipping the element that follows
        // each removal.
        for (int i = s_bluetooth.bluetooth_list.Count - 1; i >= 0; i--)
        {
            if (s_bluetooth.bluetooth_list[i].ble_statu == 0)
            {
                s_bluetooth.bluetooth_list.RemoveAt(i);
            }
        }
        showLoadding("扫描中...");
        blecontrol.findBlueDevice();
    }

    public void btn_close()
    {
        // Closing squashes the panel to zero width but keeps it active, so the controller
        // callbacks hooked in Start still run.
        this.gameObject.transform.localScale = new Vector3(0, 1, 1);
    }

    private void showLoadding(string tip)
    {
        bluetooth_loadding_text.text = tip;
        bluetooth_loadding.SetActive(true);
    }

    private void closeLoadding()
    {
        bluetooth_loadding_text.text = string.Empty;
        bluetooth_loadding.SetActive(false);
    }

}
