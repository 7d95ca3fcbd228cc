/*
 * Hides its object by zeroing its scale p_Config._MissOrPerfectDelayTime seconds after
 * _destoryMissOrPerfect.
 */
using UnityEngine;
public class pref_missOrPer : MonoBehaviour
{
    public void _destoryMissOrPerfect()
    {
        Invoke("_delete", p_Config._MissOrPerfectDelayTime);
    }
    private void _delete()
    {
        this.gameObject.transform.localScale = Vector3.zero;
    }
}
