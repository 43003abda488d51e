using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class RegularPolygonRenderer : MonoBehaviour
{
    [SerializeField][Range(0f,1f)]
    private float Alpha = 1f;

    [SerializeField]
    private int Vertices = 5;
    
    [SerializeField]
    private float Radius = 150f;

    public float RotationSpeed;

    private LineRenderer LR;

    /// <summary>
    /// A zero argument means leave that value unchanged. Points are rebuilt only if something
    /// actually changed.
    /// </summary>
    public void Rebuild(int vertices = 0, float radius = 0) {
        bool nochanges = true;

        if (vertices > 0 && Vertices != vertices) {
            Vertices = vertices;
            nochanges = false;
        }
        if (radius != 0 && Radius != radius) {
            Radius = radius;
            nochanges = false;
        }

        if (!nochanges) {
            CreatePoints();
        }
    }
    
    public void SetAlpha(float alpha) {
        // Values outside [0, 1] are ignored. Writing to LR.material affects this renderer's own
        // material instance.
        if (alpha >= 0 && alpha <= 1) {
            Alpha = alpha;
            Color color = LR.material.color;
            color.a = Alpha;
            LR.material.color = color;
        }
    }

    public float GetRadius() {
        return Radius;
    }

    /// <summary>
    /// Places the vertices clockwise from straight up. For example, 4 vertices at radius 150 give
    /// (0, 150), (150, 0), (0, -150) and (-150, 0).
    /// </summary>
    void CreatePoints ()
    {
        // Vertices of 0 make the angle infinite. The loop then does not run and the line is empty.
        LR.positionCount = Vertices;
 
        float x;
        float y;
        float angle = 360.0f / Vertices;

        for (int i = 0; i < Vertices; i++)
        {
            x = Mathf.Sin (Mathf.Deg2Rad * angle * i) * Radius;
            y = Mathf.Cos (Mathf.Deg2Rad * angle * i) * Radius;
 
            LR.SetPosition(i, new Vector3 (x,y));
        }
    }

    // Builds do not run OnValidate, so LR is also taken here for SetAlpha and Rebuild.
    void Awake()
    {
        LR = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.eulerAngles += new Vector3(0, 0, Time.deltaTime * RotationSpeed);
    }

    private void OnValidate()
    {
    
      // In the editor OnValidate may run before Awake, so LR is taken here as well.
      LR = GetComponent<LineRenderer>();
      CreatePoints();
  
    }
}
