/*
 * On Awake, scales the sprite uniformly so its texture's side along the screen's shorter axis
 * fills that axis.
 */
using UnityEngine;

/**
 * Scales gameobject to fit smallest screen dimension (accounting for aspect ratio).
 */
[RequireComponent(typeof(SpriteRenderer))]
public class FullscreenSpriteScaler :MonoBehaviour {

  [SerializeField] Vector2 textureSize;

  void Awake() {
    float height = Camera.main.orthographicSize * 2f;
    Vector2 screenSizeWorldUnits = new Vector2(Camera.main.aspect * height, height);
    Vector2 localScale = transform.localScale;
    // With orthographic size 5 and aspect 16/9, the screen is 17.78×10 units; a 1080-pixel-high
    // texture gets localScale multiplied by 10/10.8 ≈ 0.926.
    if (screenSizeWorldUnits.x >= screenSizeWorldUnits.y) {
      localScale *= screenSizeWorldUnits.y / (textureSize.y/100);
    } else {
      localScale *= screenSizeWorldUnits.x / (textureSize.x/100);
    }
    transform.localScale = localScale;
  }

  public Vector2 GetTextureSize() {
    return textureSize;
  }
}
