/*
 * Renders the attached camera into a 512×512 image with a transparent background and the game
 * background hidden, then hands the texture to a callback. Capture defers the work to the end of
 * the frame through a coroutine, and the camera's size, clear settings and position are restored
 * afterwards.
 */
using System.Collections;
using UnityEngine;

public class ThumbnailCapturer : MonoBehaviour
{
    private static ThumbnailCapturer s_Instance = null;

    /// <summary>
    /// Set in Awake; null until then.
    /// </summary>
    public static ThumbnailCapturer Instance
    {
        get
        {
            return s_Instance;
        }
    }

    void Awake()
    {
        s_Instance = this;
    }

    public void Capture( System.Action<Texture2D> callback )
    {
        StartCoroutine( CaptureCoroutine( callback ) );
    }

    private IEnumerator CaptureCoroutine( System.Action<Texture2D> callback )
    {
        yield return new WaitForEndOfFrame();

        callback( Capture() );
    }

    private Texture2D Capture()
    {
        var camera = GetComponent<Camera>();

        //Cache the camera settings so we can set them back again after capturing the data
        float aspect = camera.aspect;
        float orthographicSize = camera.orthographicSize;
        var clearFlags = camera.clearFlags;
        var backgroundColor = camera.backgroundColor;
        float oldPosZ = camera.transform.position.z;

        // For portrait screens the ortho size is multiplied by aspect, so the square image spans
        // the screen's width: size 10 at aspect 0.5 becomes 5.
        float orthographicSize2 = aspect < 1 ? orthographicSize * aspect : orthographicSize;

        //Create the RenderTexture for the snapshot
        var rt = RenderTexture.GetTemporary( 512, 512, 32, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, 1, RenderTextureMemoryless.None );
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.backgroundColor = Color.clear;
        camera.transform.position = new Vector3( camera.transform.position.x, camera.transform.position.y, -10 );

        // ReadPixels below copies from RenderTexture.active, so it must point at rt.
        RenderTexture.active = rt;

        //Configure the camera to the desired viewport
        camera.targetTexture = rt;
        camera.orthographicSize = orthographicSize2;

        // The background is hidden only for this render and shown again right after it.
        MonoSingleton<GameController>.Instance.SetBackgroundActive( false );
        camera.Render();
        MonoSingleton<GameController>.Instance.SetBackgroundActive( true );

        //Create the snapshot
        var tex = new Texture2D( rt.width, rt.height, TextureFormat.ARGB32, false );
        tex.ReadPixels( new Rect( 0, 0, rt.width, rt.height ), 0, 0 );
        tex.Apply();

        //Reset the camera to the old state
        RenderTexture.active = null;
        camera.targetTexture = null;
        RenderTexture.ReleaseTemporary( rt );

        camera.orthographicSize = orthographicSize;
        camera.clearFlags = clearFlags;
        camera.backgroundColor = backgroundColor;
        camera.transform.position = new Vector3( camera.transform.position.x, camera.transform.position.y, oldPosZ );

        // A new texture is created on each call and is not destroyed here.
        return tex;
    }
}
