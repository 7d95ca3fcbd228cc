/*
 * Shows one ranking entry with its ID and score and picks a rank badge: an order below 4 loads a
 * numbered sprite from Resources, such as ranking_2 for order 2, and any other order loads
 * ranking_N at its native size. A click only logs the ID and score.
 */
using UnityEngine;
using UnityEngine.UI;
public class pref_img_ranking : MonoBehaviour
{
    public int _stuOrder, _stuScore;
    public Image _imgOrder;
    public Text _txtID, _txtScore;
    public string _stuID = string.Empty;
    public void _init()
    {
        _txtID.text = "编号：" + _stuID;
        _txtScore.text = "分值：" + _stuScore.ToString();
        if (_stuOrder < 4)
        {
            _imgOrder.sprite = Resources.Load<Sprite>("_Ui/_yule/ranking_" + _stuOrder.ToString());
        }
        else
        {
            _imgOrder.sprite = Resources.Load<Sprite>("_Ui/_yule/ranking_N");
            _imgOrder.SetNativeSize();
        }
    }

    public void _btnClick()
    {
        string str = string.Format("编号：{0}；分值：{1}", _stuID, _stuScore);
        Debug.Log(str);
    }
}
