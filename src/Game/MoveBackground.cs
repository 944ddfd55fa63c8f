/*
 * Scrolls three background layers vertically at different rates for a parallax effect, wrapping
 * each layer back within its own limit. Awake finds the layers by child name, and adjustBg is
 * called with the distance to scroll.
 */
using UnityEngine;

[System.Serializable]
public class MoveBackground : MonoBehaviour
{
	private Transform myTransform;
	
	private Transform [] bgLayer;
	private string []bgLayerName	= {"BgClouds", "BgTree1s", "BgTree2s"};
	private float [] layerSpeed 	= {0.05f, 0.7f, 0.9f};
	private int [] layerLimitY		= {1341, 1024, 1024};
	static public float adjustNum = 0;

	public virtual void Awake()
	{
		myTransform = transform;
		
		bgLayer = new Transform[3];
		
		for(int i = 0; i < bgLayer.Length; i++) {
			bgLayer[i] = myTransform.Find(bgLayerName[i]);
		}
	}
	
	public virtual void adjustBg(float adjustNum)
	{
		int i;
		Vector3 layerPos;
		for(i = 0; i < bgLayer.Length; i++) {
			layerPos = bgLayer[i].localPosition;
			// Each layer moves adjustNum times its speed: an adjustNum of 100 moves the clouds by
			// 5 and the two tree layers by 70 and 90.
			layerPos.y = bgLayer[i].localPosition.y - (adjustNum * layerSpeed[i]);
			bgLayer[i].localPosition = layerPos;
		}
		
		for(i = 0; i < bgLayer.Length; i++) {
			if(bgLayer[i].localPosition.y < -layerLimitY[i] || bgLayer[i].localPosition.y > layerLimitY[i]) {
				layerPos = bgLayer[i].localPosition;
				// The C# remainder keeps the sign, so a layer at y -1100 with limit 1024 returns
				// to -76 rather than jumping to the positive side.
				layerPos.y = bgLayer[i].localPosition.y % layerLimitY[i];
				bgLayer[i].localPosition = layerPos;
			}
		}
	}
	
}
