/*
 * Draws a beam between two transforms with two line renderers: an outer laser on this object and
 * an inner wave on a child object. Awake creates both renderers, Start applies the configured
 * colors and widths, and each Update redraws the beam with a jittered shared width, a pulsing
 * inner color and a scrolling wave texture.
 */
using UnityEngine;

public class LaserFX : MonoBehaviour
{
    public Transform origin;
    public Transform destination;
    public Material material;
    public Material waveMat;
    public float startSize;
    public float endSize;
    public Color startColor;
    public Color endColor;
    public Color innerStartColor;
    public Color innerEndColor;
    public float laserSize;
    public float sizeVariability;

    LineRenderer laser;
    LineRenderer wave;

    HSBColor tempStartColor;
    public float startSizeTemp;

    private float offset;
    MaterialPropertyBlock block;

    void Awake()
    {
        offset              = 1.0f;

        laser               = gameObject.AddComponent<LineRenderer>();
        laser.material      = material;
        laser.useWorldSpace = true;
        laser.SetVertexCount(2);

        // inner
        GameObject obj      = new GameObject("wave");
        obj.transform.parent= gameObject.transform;
        wave                = obj.AddComponent<LineRenderer>();
        wave.material       = waveMat;
        wave.useWorldSpace  = true;
        wave.SetVertexCount(2);

        block               = new MaterialPropertyBlock();
    }

    // Use this for initialization
    void Start()
    {
        laser.SetColors(startColor, endColor);
        laser.SetWidth(startSize, endSize);

        wave.SetColors(innerStartColor, innerEndColor);
        wave.SetWidth(startSize, endSize);

        // Keeps the hue of innerStartColor so Update can vary only brightness and saturation.
        tempStartColor          = HSBColor.FromColor(innerStartColor);
    }

    // Update is called once per frame
    void Update()
    {
        // The Vector2 cast drops z, so both beam ends lie at z = 0.
        laser.SetPosition(0, (Vector2)origin.position);
        laser.SetPosition(1, (Vector2)destination.position);

        // Width moves around laserSize by up to laserSize * sizeVariability each frame. For
        // example, 1 and 0.2 give about 0.8 to 1.2.
        startSizeTemp           = laserSize + Random.Range(laserSize * sizeVariability, -laserSize * sizeVariability);
        laser.SetWidth(startSizeTemp, startSizeTemp);

        wave.SetPosition(0, (Vector2)origin.position);
        wave.SetPosition(1, (Vector2)destination.position);

        // Brightness swings between 0.5 and 1.5, so saturation swings between 0 and 1.
        tempStartColor.b        = Mathf.Sin(Time.time * 20 ) * 0.5f + 1.0f;
        tempStartColor.s        = tempStartColor.b - 0.5f;
        wave.SetColors(tempStartColor.ToColor(), tempStartColor.ToColor());
        wave.SetWidth(startSizeTemp, startSizeTemp);

        // The offset falls by laserSize * 15 per second, scrolling the wave texture along the
        // beam.
        offset -= Time.deltaTime * laserSize * 15; ;
        block.Clear();
        // X tiling equals the beam length, so the texture repeats once per world unit.
        block.AddVector("_MainTex_ST", new Vector4(Vector2.Distance(origin.position, destination.position), 1.0f, offset, 1.0f));
        wave.SetPropertyBlock(block);
    }
}
