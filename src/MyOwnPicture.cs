/*
 * Draws Content as a QR code on a 256x256 texture shown through DrawImage, and can read a QR code
 * from a rear camera to replace it. Start sets Content to a fixed string and draws it. Scan runs a
 * coroutine that asks for webcam permission, opens the first non-front-facing device and decodes
 * frames until the same text is read twice, two seconds apart. It then redraws the code with that
 * text and swaps the camera view back for ContentTransform.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

public class MyOwnPicture : MonoBehaviour
{

    public Texture2D Texture;
    public string Content;
    public Image DrawImage;
    public Transform ContentTransform;
    public RawImage CameraTexture;

    private Color32[] _webCameraTextureData;
    private WebCamTexture _webCameraTexture;

    void Start()
    {
        Texture = new Texture2D(256, 256);
        Content = "http://www.baidu.com";
        Generateimages();
    }

    /// <summary>
    /// A null Content skips encoding, but a sprite is still built from the texture as it stands.
    /// The encoded size comes from the texture's own width and height, so SetPixels32 fills the
    /// whole texture.
    /// </summary>
    private void Generateimages()
    {
        switch (Content)
        {
            case null:
                break;
            default:
                Color32[] pixels = Encode(Content, Texture.width, Texture.height);
                Texture.SetPixels32(pixels);
                Texture.Apply();
                _webCameraTextureData = pixels;
                break;
        }

        // The fixed 256x256 rect matches the texture created in Start.
        DrawImage.sprite = Sprite.Create(Texture, new Rect(0, 0, 256, 256), Vector2.zero);
    }

    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        BarcodeWriter writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };

        return writer.Write(textForEncoding);
    }

    /// <summary>
    /// ZXing returns null when no code is found, so result.Text then throws. The catch turns that,
    /// and any other decode error, into a null return.
    /// </summary>
    string DecodeQR(Color32[] data, int w, int h)
    {
        DecodingOptions options = new DecodingOptions()
        {
            TryHarder = true
        };
        var reader = new BarcodeReader
        {
            AutoRotate = false,
            Options = options
        };
        try
        {
            var result = reader.Decode(data, w, h);
            if (!string.IsNullOrEmpty(result.Text))
            {
                return result.Text;
            }
        }
        catch
        {
            // ignored
        }
        return null;
    }

    IEnumerator ScanQRcode()
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            //查找可用摄像头
            for (int cameraIndex = 0; cameraIndex < WebCamTexture.devices.Length; cameraIndex++)
            {
                //判断是否为后置摄像头
                if (!WebCamTexture.devices[cameraIndex].isFrontFacing)
                {
                    //实例化摄像头
                    if (_webCameraTexture != null) _webCameraTexture.Stop();
                    // 200x200 is only a request. Decoding reads the actual width and height from
                    // the texture on every pass.
                    _webCameraTexture = new WebCamTexture(WebCamTexture.devices[cameraIndex].name, 200, 200);
                    CameraTexture.transform.localScale = new Vector3(1, 1, 1);
                    //开启摄像头显示
                    ShowCamera();
                    break;
                }
            }
        }
        else
        {
            Debug.Log("无可用摄像头");
        }

        // If permission is denied or no rear camera exists, no texture is created on this run and
        // the loop is skipped.
        while (_webCameraTexture != null && _webCameraTexture.isPlaying)
        {
            var resultStart = DecodeQR(_webCameraTexture.GetPixels32(), _webCameraTexture.width, _webCameraTexture.height);
            if (resultStart != null)
            {
                // Confirms the read: after two seconds the frame is decoded again, and the text is
                // accepted only if both reads match. Otherwise scanning carries on.
                yield return new WaitForSeconds(2);
                var resultEnd = DecodeQR(_webCameraTexture.GetPixels32(), _webCameraTexture.width, _webCameraTexture.height);
                if (resultStart.Equals(resultEnd))
                {
                    Content = resultEnd;
                    Generateimages();
                    HideCamera();
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("摄取结束!!!");

    }

    void ShowCamera()
    {
        ContentTransform.gameObject.SetActive(false);
        CameraTexture.texture = _webCameraTexture;
        CameraTexture.gameObject.SetActive(true);
        _webCameraTexture.Play();
        Debug.Log("是否摄取!" + _webCameraTexture.isPlaying);
    }

    void HideCamera()
    {
        _webCameraTexture.Stop();
        CameraTexture.gameObject.SetActive(false);
        ContentTransform.gameObject.SetActive(true);
        Debug.Log("是否摄取!" + _webCameraTexture.isPlaying);
    }

    public void Scan()
    {
        StartCoroutine(ScanQRcode());
    }

    /// <summary>
    /// Stops an open camera and restores the content view whenever the component is disabled.
    /// </summary>
    void OnDisable()
    {
        if (_webCameraTexture != null)
        {
            HideCamera();
        }
    }
}
