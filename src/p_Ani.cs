/*
 * Plays a sprite flipbook once and then destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class p_Ani : MonoBehaviour {
    public float animSpeed = 20;
    private float animTimeInterval;
    public Image animRenderer;
    public Sprite[] SpriteArray;
    private int frameIndex = 0;
    private int animLength;
    private float animTimer = 0;
    public bool isOver = false;
    void Start()
    {
        // For example, animSpeed 20 gives a new frame every 0.05 seconds.
        animTimeInterval = 1 / animSpeed;
        animLength = SpriteArray.Length;
    }
    void Update()
    {
        animTimer += Time.deltaTime;
        //time to change frame
        if (animTimer > animTimeInterval && !isOver)
        {
            // Subtracting instead of zeroing keeps the leftover time, so frame timing does not
            // drift.
            animTimer -= animTimeInterval;
            frameIndex++;
            frameIndex %= animLength;
            // When the index wraps back to 0 the last frame has been shown, and the object is
            // destroyed instead of looping; this script never assigns frame 0.
            if (frameIndex != 0)
            {
                isOver = false;
                animRenderer.sprite = SpriteArray[frameIndex];
            }
            else
            {
                isOver = true;
                Destroy(this.gameObject);
            }
        }
    }
}
