/*
 * Holds a pixel value and a screen-fraction value per axis, used for both positions and sizes.
 * xTotal and yTotal resolve them against the current screen.
 */
using UnityEngine;

public class GUIValues {
	
	public float  xPercent;
	public float  x;
	public float  yPercent;
	public float  y;
	
	
	public GUIValues(float pXPercent = 0, float pX = 0, float pYPercent = 0, float pY = 0){
		xPercent	= pXPercent;
		x			= pX;
		yPercent	= pYPercent;
		y			= pY;
	}
	
	public static GUIValues zero {
		get{
			return new GUIValues(0, 0, 0, 0);	
		}
	}
	
	public bool Empty(){
		return (xPercent == 0 && x == 0 && yPercent == 0 && y == 0);
	}
	
	public float xTotal{
		get{
			// Example: x 10 and xPercent 0.5 at width 800 give 410.
			return ( x + xPercent * Screen.width);
		}
	}
	
	public float yTotal{
		get{
			return ( y + yPercent * Screen.height);
		}
	}
	
	public string ToString(){
		return "GUIValues(" + xPercent +"," + x +"," + yPercent +"," + y + ")";
	}
	
	public GUIValues Clone(){
		return new GUIValues(xPercent, x, yPercent, y);
	}

}
