/*
 * Slides a content panel sideways to show one column at a time, and marks that column's button as
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GUIColumnManager : MonoBehaviour {

	public float moveTime = 0.1f;
	public Sprite activeButton;
	public Sprite inactiveButton;
	public Image[] buttonImages;

	public RectTransform viewport;
    public Canvas canvas;
	public RectTransform content;
	public float columnWidth;
	private float newXLocation;
	private bool isPlaying;
	private DG.Tweening.Tween tweenie;

	void Start () {
		
	}
	
	//columns start at 1, not zero!
	public void MoveToColumn(int col){
		if(tweenie != null && tweenie.IsPlaying()){
			return;
		}
		// A width of zero means it is measured from the viewport and scaled by the canvas factor.
		if(columnWidth == 0){
			columnWidth = viewport.rect.width * canvas.scaleFactor;
		}
		newXLocation = columnWidth * (col-1) * -1;
		tweenie = content.DOLocalMoveX(newXLocation, moveTime);
		for(int i = 0; i < buttonImages.Length; i++){
			buttonImages[i].sprite = inactiveButton;
		}
		buttonImages[col-1].sprite = activeButton;
	}
}
