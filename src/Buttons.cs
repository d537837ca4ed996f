/*
 * Places this bar directly beneath the game field when the scene starts.
 */
using UnityEngine;

public class Buttons : MonoBehaviour {
    public RectTransform position;
    
	void Start () {
        position = GetComponent<RectTransform>();
        position.localPosition = new Vector2(position.localPosition.x, -Field.field.sizeDelta.y/2 - position.sizeDelta.y/2);
	}
	
	void Update () {
	
	}
}
