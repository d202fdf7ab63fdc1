/*
 * On enable, tweens to local position (0, 2.6, 0) and back in two 0.5 s yoyo loops, then
 * deactivates itself; each frame it copies the player camera's rotation.
 */
using UnityEngine;
using DG.Tweening;

public class Feedback : MonoBehaviour
{
    void OnEnable()
    {
        transform.DOLocalMove(new Vector3(0, 2.6f, 0), 0.5f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo).OnComplete(Hide);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Player.instance.camModule != null)
        {
            transform.eulerAngles = Player.instance.camModule.transform.eulerAngles;
        }
    }
}
