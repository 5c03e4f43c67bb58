/*
 * Builds the background quad sized from the main camera's orthographic size, and can tile several
 * background textures across the view. Sprite.InitializeMesh supplies the filter and renderer, and
 * CreateMesh writes a centered quad from half-extents. GetPlaneBounds exposes the built mesh's
 * bounds. ScaleTexture is a standalone resampling helper.
 */
using UnityEngine;

public class BackgroundImage : Sprite
{
    /// <summary>
    /// incX and incY reduce to 1/targetWidth and 1/targetHeight. Each destination index px maps to
    /// column px % targetWidth and row px / targetWidth, and is sampled bilinearly from the source
    /// at that fraction; a 4x2 target at px 5 samples (0.25, 0.5). The result has no mipmaps and
    /// uses point filtering, and Apply uploads the pixels.
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGB24, false);
        // Only the length of this array matters, since every entry is overwritten below.
        Color[] rpixels = result.GetPixels(0);
        float incX = (1.0f / (float)source.width) * ((float)source.width / (float)targetWidth);
        float incY = (1.0f / (float)source.height) * ((float)source.height / (float)targetHeight);
        for (int px = 0; px < rpixels.Length; px++)
        {
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth),
                                                  incY * ((float)Mathf.Floor(px / targetWidth)));
        }
        result.SetPixels(rpixels, 0);
        result.filterMode = FilterMode.Point;
        result.Apply();
        return result;
    }

    public override void InitializeMesh()
    {
        if (null != gameObject.GetComponent<MeshFilter>())
        {
            return;
        }
        base.InitializeMesh();


        // Orthographic size is half the view height, and CreateMesh takes half-extents, so the
        // quad fills the view height exactly and keeps the texture's proportions horizontally.
        float screenHeight = GetOrthoSize();
        float screenWidth = (float)mTexture.width / (float)mTexture.height * screenHeight;
        CreateMesh(screenWidth, screenHeight);
    }

    /// <summary>
    /// Tile 0's left edge is placed on the view's left edge (camera x minus half the view width),
    /// and each later tile moves one full quad width to the right. Example: ortho size 5,
    /// aspectRatio 2 and camera aspect 1.6 at x 0 give half-width 10, tile 0 centered at 2, tile 1
    /// at 22, and realworldWidth 20.
    /// </summary>
    public Transform InitializeMesh(Texture2D texture, float vMaxTextCoord, float aspectRatio, int textureNumber, out float realworldWidth)
    {
        mTexture = texture;
        base.InitializeMesh();
        float screenHeight = GetOrthoSize();
        float realHeight = screenHeight;
        float screenWidth = aspectRatio * realHeight;

        mZDepth = 0.0f;
        CreateMesh(screenWidth, realHeight, new Vector2(1.0f, vMaxTextCoord));

        float viewportWidth = Camera.main.aspect * realHeight;
        Vector2 nextPosition = new Vector2(screenWidth + Camera.main.transform.position.x - viewportWidth, Camera.main.transform.position.y);
        nextPosition.x += (textureNumber * screenWidth * 2.0f);
        transform.position = new Vector3(nextPosition.x, nextPosition.y, 0);

        realworldWidth = screenWidth * 2;
        return transform;
    }

    protected void CreateMesh(float screenWidth, float screenHeight)
    {
        CreateMesh(screenWidth, screenHeight, Vector2.one);
    }

    protected void CreateMesh(float screenWidth, float screenHeight, Vector2 uvChange)
    {
        Vector3[] vertices = new Vector3[4];
        vertices[0] = new Vector3(screenWidth, -screenHeight, mZDepth);
        vertices[1] = new Vector3(screenWidth, screenHeight, mZDepth);
        vertices[2] = new Vector3(-screenWidth, screenHeight, mZDepth);
        vertices[3] = new Vector3(-screenWidth, -screenHeight, mZDepth);

        Vector2[] uv = new Vector2[4];
        uv[0] = new Vector2(uvChange.x, 0);
        uv[1] = new Vector2(uvChange.x, uvChange.y);
        uv[2] = new Vector2(0, uvChange.y);
        uv[3] = new Vector2(0, 0);

        int[] triangles = new int[6];
        triangles[0] = 2;
        triangles[1] = 1;
        triangles[2] = 0;

        triangles[3] = 0;
        triangles[4] = 3;
        triangles[5] = 2;

        Mesh m = new Mesh();
        m.vertices = vertices;
        m.uv = uv;
        m.triangles = triangles;
        m.RecalculateNormals();

        MeshFilter planeMF = gameObject.GetComponent<MeshFilter>();
        planeMF.mesh = m;
        m.RecalculateBounds();
    }

    public Bounds GetPlaneBounds()
    {
        // These bounds are in the mesh's local space, so they ignore the object's position.
        return gameObject.GetComponent<MeshFilter>().mesh.bounds;
    }

    protected float GetOrthoSize()
    {
        // Falls back to 1 when neither a main camera nor a currently rendering camera exists.
        float orthoSize = 1.0f;
        if (Camera.main)
        {
            orthoSize = Camera.main.orthographicSize;
        }
        else if (Camera.current)
        {
            orthoSize = Camera.current.orthographicSize;
        }
        else
        {
            Debug.Log("No camera found");
        }

        return orthoSize;
    }

}
