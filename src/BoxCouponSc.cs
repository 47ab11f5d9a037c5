/*
 * Shows a coupon pop-up for a treasure box and reveals a random coupon code when tapped.
 * CouponAniPlay records the box index and restarts Ani. Ani plays the root tweens, accepts a tap
 * after one second, starts the coupon's fade tweens after four, and closes the pop-up after nine
 * if nobody taps. Click stops Ani and shows the result with a code drawn from the box's coupon
 * list. CouponTime then closes everything after a 30-second countdown. isCouponOpen stays true
 * from opening until either close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoxCouponSc : MonoBehaviour
{
    private static BoxCouponSc _Instance;

    /// <summary>
    /// Searches the scene until an instance is found, then caches it; returns null while none
    /// exists.
    /// </summary>
    public static BoxCouponSc Instance
    {

        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(BoxCouponSc)) as BoxCouponSc;
            return _Instance;
        }

    }

    public bool isCouponOpen;

    //코쿤표시 루트
    public GameObject CouponRoot;
    //표시용 코쿤
    public GameObject Coupon;
    //결과용 코쿤
    public GameObject CouponResult;

    public UILabel Couponlabel;
    public UILabel Timelabel;

    public int TreasureBoxindex = 0;

	// Use this for initialization
	void Start ()
    {
        // Clicks stay off until Ani turns them on one second in.
        UIEventListener.Get(CouponRoot).onClick = null;
	}

    //코드 애니용
    public void CouponAniPlay(int index)
    {
        // The index is 1-based: Click reads TreasureDataList[TreasureBoxindex - 1].
        TreasureBoxindex = index;

        isCouponOpen = true;
        CouponRoot.SetActive(true);
        // Stopping by name before restarting keeps a second call from running two Ani coroutines
        // at once. The string form is needed because the coroutine was started by name.
        StopCoroutine("Ani");
        StartCoroutine("Ani");
    }

    private IEnumerator Ani()
    {
        CouponRoot.GetComponents<TweenScale>()[0].ResetToBeginning();
        CouponRoot.GetComponents<TweenScale>()[1].ResetToBeginning();
        CouponRoot.GetComponents<TweenPosition>()[0].ResetToBeginning();
        CouponRoot.GetComponents<TweenPosition>()[1].ResetToBeginning();


        // Restores the coupon's scale and alpha in case an earlier run left its tweens part-way.
        Coupon.transform.localScale = new Vector3(1, 1, 1);
        Coupon.GetComponent<UISprite>().alpha = 1;
        Coupon.GetComponent<TweenScale>().enabled = false;
        Coupon.GetComponent<TweenAlpha>().enabled = false;

        CouponRoot.GetComponents<TweenScale>()[0].Play();
        CouponRoot.GetComponents<TweenScale>()[1].Play();
        CouponRoot.GetComponents<TweenPosition>()[0].Play();
        CouponRoot.GetComponents<TweenPosition>()[1].Play();

        yield return new WaitForSeconds(1);

        UIEventListener.Get(CouponRoot).onClick = Click;

        yield return new WaitForSeconds(3);

        Coupon.GetComponent<TweenScale>().enabled = true;
        Coupon.GetComponent<TweenAlpha>().enabled = true;

        yield return new WaitForSeconds(5);

        UIEventListener.Get(CouponRoot).onClick = null;
        CouponRoot.gameObject.SetActive(false);
        isCouponOpen = false;
    }

    private void Click(GameObject obj)
    {
        Debug.Log("Click");

        StopCoroutine("Ani");

        Coupon.transform.localScale = new Vector3(1, 1, 1);
        Coupon.GetComponent<UISprite>().alpha = 1;
        Coupon.GetComponent<TweenScale>().enabled = false;
        Coupon.GetComponent<TweenAlpha>().enabled = false;

        CouponResult.SetActive(true);

        CouponResult.GetComponent<TweenScale>().ResetToBeginning();
        CouponResult.GetComponent<TweenScale>().Play();

        // Random.Range with ints excludes the maximum, so any index of the coupon list can be
        // drawn.
        int rand = UnityEngine.Random.Range(0, DataReader.Instance.TreasureDataList[TreasureBoxindex - 1].CouponList.Count);
        string id = DataReader.Instance.TreasureDataList[TreasureBoxindex - 1].CouponList[rand];

        // Coupon ids are stored as strings and parsed to the int keys of CouponDataDic.
        Couponlabel.text = DataReader.Instance.CouponDataDic[int.Parse(id)].Code;

        // Removing the handler stops a second tap from drawing another code.
        UIEventListener.Get(CouponRoot).onClick = null;

        StartCoroutine(CouponTime());
    }

    private IEnumerator CouponTime()
    {
        float dTime = 30;
        
        while (true)
        {
            dTime -= Time.deltaTime;
            // The cast truncates, so 29.7 seconds shows 29.
            Timelabel.text = (int)dTime+"";

            if (dTime <= 0)
            {
                break;
            }
            yield return null;

        }

        CouponRoot.gameObject.SetActive(false);
        CouponResult.gameObject.SetActive(false);
        isCouponOpen = false;
    }
}
