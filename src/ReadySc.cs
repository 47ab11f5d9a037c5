/*
 * Plays a timed ready-then-start intro each time the object is enabled, then hides itself. The
 * ready icon shows for 0.5 s and both icons hide for 0.2 s. The start icon then scales in and
 * shakes, and the object deactivates 1.95 s after it was enabled.
 */
using UnityEngine;
using System.Collections;

public class ReadySc : MonoBehaviour
{
    public GameObject ReadeyIcon;
    public GameObject StartIcon;

    IEnumerator AniPlay()
    {
        ReadeyIcon.SetActive(true);
        StartIcon.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        ReadeyIcon.SetActive(false);
        StartIcon.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        ReadeyIcon.SetActive(false);
        StartIcon.SetActive(true);
        StartIcon.GetComponent<TweenScale>().ResetToBeginning();
        StartIcon.GetComponent<TweenScale>().Play();

        yield return new WaitForSeconds(0.25f);

        iTween.ShakePosition(StartIcon, new Vector3(0.025f, 0.025f, 0f), 0.5f);

        yield return new WaitForSeconds(1f);

        // Deactivation stops this coroutine, so the next enable replays the intro from the start.
        this.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        StartCoroutine(AniPlay());
    }
}
