/*
 * Grows the local Y scale toward targetLength at stretchSpeed per second while keeping X and Z
 * fixed, and shifts the object along its up axis so it extends in one direction.
 */
using UnityEngine;

public class StrechLine : MonoBehaviour
{
    public float targetLength = 4.0f; // 目標の長さ
    public float stretchSpeed = 1.0f; // 伸長速度
    private Vector3 initialScale; // 初期スケール
    private Vector3 initialPosition; // 初期位置

    void Start()
    {
        // 初期スケールと位置を記録
        initialScale = transform.localScale;
        initialPosition = transform.position;
    }

    void Update()
    {
        // 現在のスケールを目標値に向かって変化
        float newYScale = Mathf.MoveTowards(transform.localScale.y, targetLength, stretchSpeed * Time.deltaTime);

        // localScaleを更新し、位置を調整
        transform.localScale = new Vector3(initialScale.x, newYScale, initialScale.z);
        // This is half the growth. Starting at Y 1 and now at 4 gives 1.5, which keeps the end
        // opposite transform.up in place for a mesh centred on its pivot.
        float heightDifference = (newYScale - initialScale.y) / 2;

        // 正しい伸長方向へ位置を修正
        transform.position = initialPosition + transform.up * heightDifference * 1.0f;
    }
}
