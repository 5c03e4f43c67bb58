/*
 * Gives a scale factor for a 2D position by interpolating corner influences across four-corner
 * zones. The static ScaleAt finds the instance, which Awake sets or a scene search finds, and
 * calls GetScaleAt. GetScaleAt takes the highest-index zone that contains the point, using an
 * even-odd crossing test. It interpolates influences along edge 0–1 and along edge 2–3, then
 * blends those two values along the segment between them. Zones are added by growing the array one
 * slot at a time. Gizmos draw each corner shaded by its influence and outline each zone.
 */
using UnityEngine;

public class ScaleSystem : MonoBehaviour {

    [System.Serializable]
    public class ZoneVertexLink
    {
        public float mModifierA = 1;
        public float mModifierB = 1;
        public int mOtherZone = -1;
        public int mOtherVertexA = -1;
        public int mOtherVertexB = -1;
    }

    [System.Serializable]
    public class Zone
    {
        public Vector2[] mVertices;
        public float[] mInfluences;

        public ZoneVertexLink[] mVertexLinks;

        /// <summary>
        /// The z coordinate is dropped, every influence starts at 1.0, and mVertexLinks gets one
        /// null slot per vertex.
        /// </summary>
        public Zone(Vector3[] vertices)
        {
            mVertices = new Vector2[vertices.Length];
            mInfluences = new float[vertices.Length];
            mVertexLinks = new ZoneVertexLink[vertices.Length];
            for (int i = vertices.Length-1; i >= 0; --i)
            {
                mVertices[i] = new Vector2(vertices[i].x, vertices[i].y);
                mInfluences[i] = 1.0f;
            }
        }
        /// <summary>
        /// The first constructor runs before this one, then its null-filled link array is replaced
        /// by the given one.
        /// </summary>
        public Zone(Vector3[] vertices, ZoneVertexLink[] links)
            : this(vertices)
        {
            mVertexLinks = links;
        }

        /// <summary>
        /// This is an even-odd ray test: each edge that spans point.y toggles oddNodes if it
        /// crosses that height left of the point. For the unit square and point (0.5, 0.5), only
        /// the edge at x=0 counts, giving one crossing, so the point is inside. The paired &lt; and
        /// &gt;= tests count a vertex lying exactly at point.y once.
        /// </summary>
        public bool PointInsideZone(Vector2 point)
        {
            int i, j = mVertices.Length - 1;
            bool oddNodes = false;

            for (i = 0; i < mVertices.Length; i++)
            {
                if ((mVertices[i].y < point.y && mVertices[j].y >= point.y || mVertices[j].y < point.y && mVertices[i].y >= point.y)) 
                {
                    // Edges with both ends right of the point cannot cross to its left, so they
                    // are skipped.
                    if (mVertices[i].x <= point.x || mVertices[j].x <= point.x)
                    {
                        oddNodes ^= ((mVertices[i].x + (point.y - mVertices[i].y) / (mVertices[j].y - mVertices[i].y) * (mVertices[j].x - mVertices[i].x)) < point.x);
                    }
                }

                j = i;
            }

            return oddNodes;
        }
    }

    // Main Vars
    public Zone[] mZones;

	// Global acess to the manager
	protected static ScaleSystem sInstance = null;

    // I/O
    public static float ScaleAt(Vector3 position)
    {
        // The instance is looked up lazily when Awake has not run yet.
        if (sInstance == null)
            LocateInstance();

        return sInstance.GetScaleAt(position);
    }
	
	// Locaters
	protected static void LocateInstance()
	{
		sInstance = FindObjectOfType(typeof(ScaleSystem)) as ScaleSystem;
	}
	
	// Setup and run
	private void Awake()
	{
		sInstance = this;
	}
	
	// Logic routines

    public int GetZoneUnderPoint(Vector2 point)
    {
        int result = -1;
        // Searching from the end lets later zones win where zones overlap; the result is -1 when
        // no zone contains the point.
        for (int i = mZones.Length - 1; i >= 0; --i)
        {
            if (mZones[i].PointInsideZone(point))
            {
                result = i;
                break;
            }
        }

        return result;
    }

    private float mLastScale = 1.0f;
    public float GetScaleAt(Vector3 point)
    {
        // With no zones the result is -1. A point outside every zone repeats the previous result,
        // which starts at 1.
        if (mZones == null || mZones.Length == 0)
            return -1;

        int zone = GetZoneUnderPoint(new Vector2(point.x, point.y));
        if (zone == -1)
            return mLastScale;

        // Vertices 0–1 are taken as one edge and 2–3 as the opposite edge, so every zone needs at
        // least four vertices and four influences.
        float relativeDistance, remainingDistance, totalDistance = 0;

        // Bottom Calc
        Vector2 bottomPoint = LineHelper.GetHorizontalIntersection(mZones[zone].mVertices[0], mZones[zone].mVertices[1], point);
        relativeDistance = Vector2.Distance(mZones[zone].mVertices[0], bottomPoint);
        remainingDistance = Vector2.Distance(mZones[zone].mVertices[1], bottomPoint);

        totalDistance = Vector2.Distance(mZones[zone].mVertices[0], mZones[zone].mVertices[1]);

        // Each endpoint's influence is weighted by the distance to the other endpoint. For
        // example, influences 1 and 3 with the intersection a quarter of the way from vertex 0
        // give 0.75*1 + 0.25*3 = 1.5.
        float BottomScale = (remainingDistance * mZones[zone].mInfluences[0]) / totalDistance
                          + (relativeDistance * mZones[zone].mInfluences[1]) / totalDistance;

        // Top Calc
        Vector2 topPoint = LineHelper.GetHorizontalIntersection(mZones[zone].mVertices[2], mZones[zone].mVertices[3], point);
        relativeDistance = Vector2.Distance(mZones[zone].mVertices[2], topPoint);
        remainingDistance = Vector2.Distance(mZones[zone].mVertices[3], topPoint);

        totalDistance = Vector2.Distance(mZones[zone].mVertices[2], mZones[zone].mVertices[3]);

        // The same interpolation runs along edge 2–3, using influences 2 and 3.
        float TopScale = (remainingDistance * mZones[zone].mInfluences[2]) / totalDistance
                              + (relativeDistance * mZones[zone].mInfluences[3]) / totalDistance;

        // Left right encompassing

        Vector2 finalPoint = LineHelper.GetClosestPointInSegment(bottomPoint, topPoint, point);
        relativeDistance = Vector2.Distance(bottomPoint, new Vector2(finalPoint.x, finalPoint.y));
        remainingDistance = Vector2.Distance(topPoint, new Vector2(finalPoint.x, finalPoint.y));

        totalDistance = Vector2.Distance(bottomPoint, topPoint);

        // The two edge values are blended along the segment between them. A point one third of the
        // way from bottomPoint, with BottomScale 1.5 and TopScale 3, gives (2/3)*1.5 + (1/3)*3 =
        // 2. The result is cached for points outside every zone.
        mLastScale = (relativeDistance * TopScale) / totalDistance
                   + (remainingDistance * BottomScale) / totalDistance;

        return mLastScale;
    }

    public int GetNumberOfZones()
    {
        if (mZones == null) return 0;
        
        return mZones.Length;
    }

    public void AddZone(Vector3[] vertices)
    {
        // The first zone creates a one-slot array.
        if (mZones == null || mZones.Length == 0)
        {
            mZones = new ScaleSystem.Zone[1];
            mZones[0] = new ScaleSystem.Zone(vertices);
            return;
        }

        // Later zones are copied into an array one slot longer, with the new zone placed last.
        Zone[] temp = new Zone[mZones.Length + 1];
        for (int i = mZones.Length - 1; i >= 0; --i)
        {
            temp[i] = mZones[i];
        }

        temp[mZones.Length] = new ScaleSystem.Zone(vertices);
        mZones = temp;
    }

    /// <summary>
    /// This works like AddZone but also attaches links and returns the new zone. When the array is
    /// empty, the links argument is not used and the zone keeps null links.
    /// </summary>
    public Zone AppendZone(Vector3[] vertices, ZoneVertexLink[] links)
    {
        if (mZones == null || mZones.Length == 0)
        {
            mZones = new ScaleSystem.Zone[1];
            mZones[0] = new Zone(vertices);
            return mZones[0];
        }

        Zone[] temp = new Zone[mZones.Length + 1];
        for (int i = mZones.Length - 1; i >= 0; --i)
        {
            temp[i] = mZones[i];
        }

        temp[mZones.Length] = new Zone(vertices, links);
        mZones = temp;

        return mZones[mZones.Length - 1];
    }

    /// <summary>
    /// The zone at this index is outlined in magenta; -1 highlights none.
    /// </summary>
    public int mSelectedZone = -1;
    void OnDrawGizmosSelected()
    {
        if (mZones == null)
            return;

        // Dot size follows the main camera's orthographic size.
        float dotWidth = Camera.main.orthographicSize * 0.03f;
        for (int j = mZones.Length-1; j >= 0; --j)
        {
            // Zones without influences are skipped; the drawing below reads indices 0 to 3.
            if (mZones[j].mInfluences.Length == 0)
            {
                Debug.Log("WTF? No influences");
                continue;
            }

            Color color = Color.black;
            // The grey level equals the influence: 0 draws black and 1 draws white.
            color.b = color.r = color.g = mZones[j].mInfluences[0];
            Gizmos.color = color;
            Gizmos.DrawSphere(new Vector3(mZones[j].mVertices[0].x, mZones[j].mVertices[0].y, 0), dotWidth);
            color.b = color.r = color.g = mZones[j].mInfluences[1];
            Gizmos.color = color;
            Gizmos.DrawSphere(mZones[j].mVertices[1], dotWidth);
            color.b = color.r = color.g = mZones[j].mInfluences[2];
            Gizmos.color = color;
            Gizmos.DrawSphere(mZones[j].mVertices[2], dotWidth);
            color.b = color.r = color.g = mZones[j].mInfluences[3];
            Gizmos.color = color;
            Gizmos.DrawSphere(mZones[j].mVertices[3], dotWidth);

            Gizmos.color = Color.yellow;
            if (j == mSelectedZone)
                Gizmos.color = Color.magenta;

            Gizmos.DrawLine(mZones[j].mVertices[0], mZones[j].mVertices[1]);
            Gizmos.DrawLine(mZones[j].mVertices[1], mZones[j].mVertices[2]);
            Gizmos.DrawLine(mZones[j].mVertices[2], mZones[j].mVertices[3]);
            Gizmos.DrawLine(mZones[j].mVertices[3], mZones[j].mVertices[0]);
        }

    }
}
