/*
 * Fills one drum row's name and score texts from a _connectDurm, creating an empty one when none
 * is assigned; txt_order is left untouched.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class model_durm : MonoBehaviour
{

    public Text txt_order, txt_name, txt_score;
    public _connectDurm durm;

    public void init()
    {
        if(durm == null)
        {
            durm = new _connectDurm();
        }
        txt_name.text = durm.durmName;
        txt_score.text = "分值："+durm.durmScore.ToString();
    }
}
