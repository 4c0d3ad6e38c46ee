/*
 * Letterboxes or pillarboxes each camera enabled at Awake so its viewport keeps a centered 16:9
 * shape.
 */
using UnityEngine;

public class RatioAdjust : MonoBehaviour
{
    void Awake()
    {
        foreach (var camera in Camera.allCameras)
        {
            FixAspectRatio(camera);
        }
    }

    void FixAspectRatio(Camera camera)
    {
        const float ASPECT = 16.0f / 9.0f;
        float screenAspect = (float)Screen.width / (float)Screen.height;
        float aspectScale = screenAspect / ASPECT;
        // A narrower screen shrinks height: at 4:3, 1.333 / 1.778 = 0.75, giving y = 0.125.
        if (aspectScale < 1)
        {
            var rect = camera.rect;
            rect.width = 1;
            rect.height = aspectScale;
            rect.x = 0;
            rect.y = (1 - aspectScale) / 2;
            camera.rect = rect;
        }
        else
        {
            // A wider screen shrinks width: at aspect 2.0, aspectScale = 1.125, width = 0.889, x =
            // 0.056.
            float invAspectScale = 1 / aspectScale;
            var rect = camera.rect;
            rect.width = invAspectScale;
            rect.height = 1;
            rect.x = (1 - invAspectScale) / 2;
            rect.y = 0;
            camera.rect = rect;
        }
    }

	// Use this for initialization
	void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	}
}
