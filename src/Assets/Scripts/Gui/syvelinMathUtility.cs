/*
 * Numeric helpers for the GUI: rounding to a step, mapping into a range, packing colours to and
 * from 32-bit integers, random colours, multi-stop gradients and aspect-preserving fitting.
 */
using System;

public class syvelinMathUtility
{
	public static double RoundWithStep( double val, double step ) {
		// The value is floored to a multiple of step, then rounded up when the remainder is at
		// least half a step. With step 5: 7 gives 5, 7.5 gives 10 and -7 gives -5.
		double result = Math.Floor(val / step) * step;
		double ival = result;
		double n = val - result;
		if( n >= (step / 2.0) ) {
			ival += step;
		}
		
		return ival;
	}

	public static double NormalizedValueInRange( double value, double min, double max ){
		// Not clamped: values outside min..max give results below 0 or above 1.
		return ( value - min ) / ( max - min );
	}
	
	public static UnityEngine.Color ColorFromUint32( uint color ) {
		// Red is the low byte and alpha the high byte, so 0xFF0000FF is opaque red.
		// ColorUint32FromColor packs the same layout back.
		return new UnityEngine.Color32( (byte)(  color & 0x000000FF ), 
		                               (byte)( (color & 0x0000FF00 ) >>  8 ),
		                               (byte)( (color & 0x00FF0000 ) >> 16), 
		                               (byte)( (color & 0xFF000000 ) >> 24) );
	}
	
	public static uint ColorUint32FromColor( UnityEngine.Color32 color ) {
		return (uint)color.r | ((uint)color.g << 8) | ((uint)color.b << 16) | ((uint)color.a << 24);
	}
	
    public static UnityEngine.Color CreateRandomColor() {
        float r = UnityEngine.Random.Range( 0.0f, 1.0f );
        float g = UnityEngine.Random.Range( 0.0f, 1.0f );
        float b = UnityEngine.Random.Range( 0.0f, 1.0f );
        float a = UnityEngine.Random.Range( 0.0f, 1.0f );
        return new UnityEngine.Color( r, g, b, a );
    }
	
	public static UnityEngine.Color Gradient( UnityEngine.Color[] colors, float[] ranges, float delta ) {
		
		int index_color = 0;
        // ranges holds pairs, and colors runs parallel to it: pair k blends colors[k] into
        // colors[k+1]. The first matching pair wins, and a delta outside every pair returns the
        // last colour.
        for( int index_range=0; index_range<ranges.Length; index_range+=2 ) {
            int index_range_next = index_range + 1;
            if( delta >= ranges[index_range] && delta <= ranges[index_range_next] ) {                
				return UnityEngine.Color.Lerp( colors[index_range], colors[index_range_next], (float)syvelinMathUtility.NormalizedValueInRange( delta, ranges[index_range], ranges[index_range_next] ) );
            }
        }
        return colors[colors.Length-1];
    }
	
	public static UnityEngine.Vector3 LetterBox( UnityEngine.Vector3 container, UnityEngine.Vector3 content ) {
		
		float width = container.x;
		float height = container.y;
		
		float w = content.x;
		float h = content.y;
		// Only shrinks while keeping the aspect ratio: container (4,3) with content (8,2) gives
		// (4,1).
		float ratio = w / h;
		if( w > width ) {
			w = width;
			h = w / ratio;
		}
		if( h > height ) {
			ratio = w / h;
			h = height;
			w = h * ratio;
		}
		
		return new UnityEngine.Vector3( w, h, 0 );
	}
	
}
