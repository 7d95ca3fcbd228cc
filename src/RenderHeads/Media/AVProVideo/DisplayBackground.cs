/*
 * Draws the material as a full-screen quad after each camera renders, in the editor too, and does
 * nothing until both _material and _texture are set.
 */
using UnityEngine.UI;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    [AddComponentMenu("AVPro Video/Display Background")]
    [ExecuteInEditMode]
    public class DisplayBackground : MonoBehaviour
    {

        public IMediaProducer _source = null;
        public Texture2D _texture;
        public Material _material;

        private void OnRenderObject()
        {
            if (_material == null || _texture == null)
                return;

            Vector4 textureCoord = new Vector4(0f, 0f, 1f, 1f);

            _material.SetPass(0);
            GL.PushMatrix();
            // LoadOrtho maps 0 to 1 onto the screen, so the vertices below cover it
            // counterclockwise from the bottom-left; push and pop restore the matrices for later
            // drawing.
            GL.LoadOrtho();

            GL.Begin(GL.QUADS);

            GL.TexCoord2(textureCoord.x, textureCoord.y);
            GL.Vertex3(0f, 0f, 0.1f);

            GL.TexCoord2(textureCoord.z, textureCoord.y);
            GL.Vertex3(1f, 0f, 0.1f);

            GL.TexCoord2(textureCoord.z, textureCoord.w);
            GL.Vertex3(1f, 1f, 0.1f);

            GL.TexCoord2(textureCoord.x, textureCoord.w);
            GL.Vertex3(0f, 1f, 0.1f);

            GL.End();
            GL.PopMatrix();
        }
    }
}
