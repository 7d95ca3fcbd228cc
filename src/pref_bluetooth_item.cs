/*
 * One row of the Bluetooth list: initData shows the device name and labels the button by status,
 * and btn_connect reports back through btnConnet, asking to connect (1) when the status is not 1
 * and to disconnect (0) when it is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class pref_bluetooth_item : MonoBehaviour
{

    public Text txt_driceName;
    public Text btn_txt_state;

    public string t_driveName;
    public string t_driveAddress;
    public int t_driceStatu;

    public delegate void dele_btnConnect(string name, string address, int state);
    public dele_btnConnect btnConnet;

    public void initData()
    {
        txt_driceName.text = t_driveName;
        if (t_driceStatu == 1)
        {
            btn_txt_state.text = "断开连接";
        }
        else
        {
            btn_txt_state.text = "连接设备";
        }
    }

    public void btn_connect()
    {
        if (t_driceStatu == 1)
        {
            btnConnet(t_driveName, t_driveAddress, 0);
        }
        else
        {
            btnConnet(t_driveName, t_driveAddress, 1);
        }
    }

}
