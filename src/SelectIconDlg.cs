/*
 * Popup of clickable icons that closes itself when the user touches or clicks outside it. At Start
 * it caches the colliders of its active children. On every frame, any newly begun touch or mouse
 * press whose ray misses all cached colliders deactivates the popup. OnItemClickProc passes a code
 * to the callback given through AssignClickProc and then closes the popup.
 */
using System;
using UnityEngine;

public class SelectIconDlg : MonoBehaviour
{
    protected Action<int> m_lpItemClickProc = null;

    [SerializeField]
    protected UIIconClick [] m_alpItem = new UIIconClick[0];

    protected Collider [] m_aCollider = new Collider[0];

    public void AssignClickProc(Action<int> lpItemClickProc)
    {
        m_lpItemClickProc = lpItemClickProc;
    }

    public void OnOffIcon(int iIcon, bool bOn)
    {
        // Out-of-range indices are ignored.
        if (iIcon < 0 || iIcon >= m_alpItem.Length)
            return;

        // Unity's object-to-bool conversion catches both null and destroyed entries.
        if (m_alpItem[iIcon] == false)
            return;

        m_alpItem[iIcon].OnOff(bOn, false);
    }

    void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
        // Only colliders active at Start are cached; a collider activated later does not count as
        // inside, so pressing it closes the popup.
        m_aCollider = GetComponentsInChildren<Collider>(false);
    }

    void Update()
    {
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {
        UICamera lpCamera = UICamera.FindCameraForLayer(gameObject.layer);
        Ray rRay;

        foreach (Touch finger in Input.touches)
        {
            if (finger.phase == TouchPhase.Began)
            {
                rRay = lpCamera.cachedCamera.ScreenPointToRay(finger.position);
                if (HitRay(rRay) == false)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }

        // Buttons 0 to 2 cover the left, right and middle mouse buttons.
        for (int i=0; i<3; ++i)
        {
            if (Input.GetMouseButtonDown(i))
            {
                rRay = lpCamera.cachedCamera.ScreenPointToRay(Input.mousePosition);
                if (HitRay(rRay) == false)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }
    }

    protected virtual bool HitRay(Ray pRay)
    {
        RaycastHit rAnyHit;
        foreach (Collider collider in m_aCollider)
        {
            // Collider.Raycast tests only this collider, so other scene objects in front of the
            // popup do not block a hit.
            if( collider.Raycast(pRay, out rAnyHit, float.MaxValue) )
            {
                return true;
            }
        }

        return false;
    }

    protected virtual void OnItemClickProc(int iCode)
    {
        if (m_lpItemClickProc != null)
        {
            m_lpItemClickProc(iCode);
        }

        // The popup closes after every item click, even when no callback was assigned.
        gameObject.SetActive(false);
    }
}
