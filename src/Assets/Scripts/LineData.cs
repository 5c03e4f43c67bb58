/*
 * Holds an outline made of four-line quads and tests whether a point lies within mMinDistance of
 * any segment. On a hit it records the segment index and the fractional position along it, and
 * GetBestPoint later turns those back into a point at a chosen depth. The recorded hit stays until
 * a later successful test replaces it.
 */
using UnityEngine;

public class LineData
{
    public class Line
    {
        public Vector2 mStart;
        public Vector2 mEnd;

        public Line(Vector3 a, Vector3 b)
        {
            mStart = new Vector2(a.x, a.y);
            mEnd = new Vector2(b.x, b.y);
        }
    }

    public Line[] mLines;
    /// <summary>
    /// Fraction along mLines[mLastIndex] of the last close projection; it is valid only while
    /// mLastIndex is not -1.
    /// </summary>
    public float mLastT;
    public int mLastIndex = -1;
    public float mMinDistance = 5f;

    public LineData()
    {

    }

    /// <summary>
    /// True once at least one quad has been added.
    /// </summary>
    public bool IsStarted()
    {
        return mLines != null && mLines.Length >= 4;
    }

    /// <summary>
    /// add a poligon (4 lines)
    /// </summary>
    public void AddPolygon( Vector3[] data)
    {
        if ( data.Length != 4)
        {
            return;
        }
        int count = 0;

        if ( mLines == null )
        {
            mLines = new Line[4];
        }
        else
        {
            count = mLines.Length;
            // increase line array
            IncreaseArray();
        }
        mLines[count++] = new Line(data[0], data[1]);
        mLines[count++] = new Line(data[1], data[2]);
        mLines[count++] = new Line(data[2], data[3]);
        mLines[count] = new Line(data[3], data[0]);
    }

    /// <summary>
    /// check if is close
    /// </summary>
    public bool IsCursorClose(Vector3 position)
    {
        if ( mLines == null)
        {
            return false;
        }

        Vector2 p = new Vector2(position.x, position.y);


        for (int i = mLines.Length-1; i >= 0 ; i--)
        {
            Vector2 v = mLines[i].mStart;
            Vector2 w = mLines[i].mEnd;
            float l2 = Vector2.SqrMagnitude(w-v);
            // A zero-length line would divide by zero when computing t.
            if (l2 == 0)
                continue;
            float t = Vector2.Dot(p - v, w - v) / l2;
            if (t < 0)
                continue;
            if (t > 1)
                continue;

            Debug.Log("1");
            var proyX = v + t * (w - v);

            if ( Vector2.Distance( p, proyX) < mMinDistance)
            {
                mLastT = t;
                mLastIndex = i;
                return true;
            }
        }

        return false;
    }

    public Vector3 GetBestPoint( float zDepth)
    {
        // With no recorded hit, the origin is returned.
        if ( mLastIndex == -1)
        {
            return Vector3.zero;
        }

        Vector2 vector = mLines[mLastIndex].mStart + mLastT * (mLines[mLastIndex].mEnd - mLines[mLastIndex].mStart); 
        return new Vector3( vector.x, vector.y, zDepth);
    }


    /// <summary>
    /// Grows the array by exactly one quad's worth of slots and copies the existing lines to the
    /// same indices.
    /// </summary>
    void IncreaseArray()
    {
        Line[] newArray = new Line[mLines.Length + 4];

        for ( int i = mLines.Length-1; i >= 0; i-- )
        {
            newArray[i] = mLines[i];
        }

        mLines = newArray;
    }
	
}
