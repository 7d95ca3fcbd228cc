using UnityEngine;


public class _mubiaoxuanzhuan : MonoBehaviour
{
    private float speed = 10.0F;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, 10) * speed * Time.deltaTime);
    }
}
