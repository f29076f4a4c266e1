/*
 * Draws a stroke through this graphic's children's anchored positions in child order, one quad per
 * neighbouring pair, strokeSize wide and in the graphic's color. OnFillVBO clears the vertex list
 * and adds four vertices per segment; with fewer than two children it leaves the list as passed
 * in.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired.UI;

public class ZigZagRenderer : MaskableGraphic
{
    [SerializeField]
    protected float m_strokeSize;

    /// <summary>
    /// Rotates a vector 90 degrees about z, turning a segment direction into its side normal.
    /// </summary>
    Matrix4x4 rotatedMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, 90), Vector3.one);

    protected ZigZagRenderer()
    { }

    public float strokeSize
    {
        get { return m_strokeSize; }
        set
        {
            // SetAllDirty marks layout, vertices and material dirty so the stroke redraws at the
            // new width.
            if (SetPropertyUtility.SetStruct(ref m_strokeSize, value))
                SetAllDirty();
        }
    }

    protected override void OnFillVBO(System.Collections.Generic.List<UIVertex> vbo)
    {
        int childs = rectTransform.childCount;

        if (childs > 1)
        {
            vbo.Clear();
            
            RectTransform firstChildRect = (RectTransform)rectTransform.GetChild(0);
            RectTransform secondChildRect;

            Vector2 currentPos = new Vector2(rectTransform.rect.x, -rectTransform.rect.y);


            Vector3[] worldCorners = new Vector3[4];
            firstChildRect.GetWorldCorners(worldCorners);

            float halfStrokeSize = strokeSize * 0.5f;


            for (var i = 1; i < childs; i++)
            {
                UIVertex vert = UIVertex.simpleVert;

                firstChildRect = (RectTransform)rectTransform.GetChild(i - 1);
                secondChildRect = (RectTransform)rectTransform.GetChild(i);

                //Go through all children anchor postion
                Vector2 direction = (firstChildRect.anchoredPosition - secondChildRect.anchoredPosition).normalized;
                // direction points from the second child to the first; two children at one spot
                // give a zero vector and a zero-width quad.
                Vector2 directionNormal = rotatedMatrix.MultiplyVector(direction);

                // Corners go first-minus, first-plus, second-plus, second-minus, walking round the
                // quad; e.g. children at (0,0) and (100,0) with strokeSize 10 give (0,5), (0,-5),
                // (100,-5), (100,5), each shifted by currentPos.
                vert.position = currentPos + new Vector2(firstChildRect.anchoredPosition.x, firstChildRect.anchoredPosition.y) - directionNormal * halfStrokeSize;
                vert.color = color;
                vbo.Add(vert);

                vert.position = currentPos + new Vector2(firstChildRect.anchoredPosition.x, firstChildRect.anchoredPosition.y) + directionNormal * halfStrokeSize;
                vert.color = color;
                vbo.Add(vert);
                
                vert.position = currentPos + new Vector2(secondChildRect.anchoredPosition.x, secondChildRect.anchoredPosition.y) + directionNormal * halfStrokeSize;
                vert.color = color;
                vbo.Add(vert);

                vert.position = currentPos + new Vector2(secondChildRect.anchoredPosition.x, secondChildRect.anchoredPosition.y) - directionNormal * halfStrokeSize;
                vert.color = color;
                vbo.Add(vert);
            }
        }
    }
}
