/*
 * Acts as a button by polling the mouse every frame instead of using UI events. The pointer is
 * converted to world space and tested against an axis-aligned box. That box comes from the
 * RectTransform's world corners or from a custom size centred on the transform. An optional
 * occlusion test uses a physics raycast or an EventSystem raycast, and the button must be the
 * first hit or be objectA or objectB. Registered callbacks fire on press, release and a timed
 * hold, and the hold state gates the click-up callback. SwitchToggle and SwitchCheckbox show or
 * hide objectA and objectB.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OmniButton : MonoBehaviour
{
    //custom rect
    public bool useCustomRect = false; //設定是否使用客製化的區域判定值
    /// <summary>
    /// Size in world units of the box centred on transform.position; rotation and scale do not
    /// affect it. It is used only when useCustomRect is on or the object has no RectTransform.
    /// </summary>
    public Vector2 customRectSize = new Vector2(100, 100); //以中心點為準的Rect數值

    //object visibility control
    public GameObject objectA; //可決定visibility的objectA
    public GameObject objectB; //可決定visibility的objectB

    //click check
    public bool checkOcclusion = true; //相對於其他於此Button之後新增的Collider來說，Button是否是遮蓋在上方
    /// <summary>
    /// Cleared after a hold fires so that the release ending that hold does not also count as a
    /// click-up; it is reset on the next press only when a hold time is set.
    /// </summary>
    private bool mbrIsAllowClick = true;//一定時間內不能使用點擊動作

    //Button 功能
    private System.Action mbrActOnClickDown; //按鈕event動作 : Click Down事件
    private System.Action mbrActOnClickUp; //按鈕event動作 : Click Up事件
    private System.Action mbrActOnHold; //按鈕event動作 : Hold事件

    //Hold
    private double mbrHoldTime = 0; //Hold功能所需秒數
    private double mbrHoldCounter = 0; //Hold功能所需counter時間
    private bool mbrIsHold = false; //Hold判定

    //運算相關
    public void Awake()
    {
    }

    //運算相關
    public void Update()
    {
        // All handling, including hold timing, is skipped in frames where the pointer is outside
        // the box. A running hold therefore pauses rather than resets while the pointer is away.
        if (CollisionWithMouse())
        {
            // When something else covers the pointer, no callback fires and the hold counter does
            // not advance.
            if (checkOcclusion && IsOccluded())
            {//檢查是否被遮蓋 或 擬似遮蓋
                return;
            }

            //click up事件
            if (Input.GetMouseButtonUp(0) && mbrIsAllowClick)
            {//檢查是否已經有按鈕Callback註冊進來
                if (mbrActOnClickUp != null)
                {
                    mbrActOnClickUp();
                }
            }

            //click down事件
            if (Input.GetMouseButtonDown(0))
            {//檢查是否已經有按鈕Callback註冊進來
                if (mbrActOnClickDown != null)
                {
                    mbrActOnClickDown();
                }
            }

            // Hold timing runs only when OnHold has set a positive time. Each press restarts the
            // counter and re-enables click-up.
            if (mbrHoldTime > 0)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    mbrHoldCounter = 0;
                    mbrIsHold = true;
                    mbrIsAllowClick = true;
                }

                if (mbrIsHold)
                {
                    if (Input.GetMouseButton(0))
                    {
                        // Accumulates real frame time; a 0.5 second hold at a steady 60 fps fires
                        // after about 30 frames.
                        mbrHoldCounter += Time.deltaTime;
                        if (mbrHoldCounter >= mbrHoldTime)
                        {
                            if (mbrActOnHold != null)
                            {
                                mbrActOnHold();
                            }
                            // The hold fires once per press; releasing early resets the counter
                            // without firing.
                            mbrHoldCounter = 0;
                            mbrIsHold = false;
                            mbrIsAllowClick = false;
                        }
                    }
                    else
                    {
                        mbrHoldCounter = 0;
                        mbrIsHold = false;
                    }
                }//if
            }
        }//if
    }//Update

    private Vector3 GetMousePos()
    {
        Vector3 mousePosition = Input.mousePosition;
        RectTransform rectTransform = transform.GetComponent<RectTransform>();
        if (rectTransform == null)
        {
            //可用於3D或2D Object
            Vector3 camDistance = Camera.main.transform.position;
            Vector3 btnDistance = transform.position;
            // ScreenToWorldPoint takes z as the distance from the camera, so this depth places the
            // point in the button's plane when the camera looks along the z axis.
            mousePosition.z = btnDistance.z - camDistance.z;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        }
        else
        {
            //擬似可使用於UGUI
            if (Minerel.PersistentSingleton<Minerel.Manager.SceneManager>.I.CurrentScene != null)
            {
                Camera uguiCam = Minerel.PersistentSingleton<Minerel.Manager.SceneManager>.I.CurrentScene.Canvas.worldCamera;
                if (uguiCam != null)
                {
                    Vector3 camDistance = uguiCam.transform.position;
                    mousePosition.z = transform.position.z - camDistance.z;
                    mousePosition = uguiCam.ScreenToWorldPoint(mousePosition);
                }
            }
        }

        return mousePosition;
    }

    //檢查自定義Rect內的點或Collider Rect內的點 碰撞(交疊)到滑鼠在螢幕上的位置 
    private bool CollisionWithMouse(float fPointerSize = 0.0001f)
    {
        Vector3 mousePosition = GetMousePos();
        Vector3 minVector;
        Vector3 maxVector;
        ComputeRectAABB(out minVector, out maxVector);

        float dist = 0.0f;
        if (mousePosition.x < minVector.x)
        {
            dist += (mousePosition.x - minVector.x) * (mousePosition.x - minVector.x);
        }
        else if (mousePosition.x > maxVector.x)
        {
            dist += (mousePosition.x - maxVector.x) * (mousePosition.x - maxVector.x);
        }

        if (mousePosition.y < minVector.y)
        {
            dist += (mousePosition.y - minVector.y) * (mousePosition.y - minVector.y);
        }
        else if (mousePosition.y > maxVector.y)
        {
            dist += (mousePosition.y - maxVector.y) * (mousePosition.y - maxVector.y);
        }

        // The box has zero depth, so the pointer's z must match the box centre's z within the
        // tolerance.
        if (mousePosition.z < minVector.z)
        {
            dist += (mousePosition.z - minVector.z) * (mousePosition.z - minVector.z);
        }
        else if (mousePosition.z > maxVector.z)
        {
            dist += (mousePosition.z - maxVector.z) * (mousePosition.z - maxVector.z);
        }

        return dist <= fPointerSize * fPointerSize;
    }//CollisionWithMouse

    // 比較Gameobject物件
    private bool CompareGameObject(List<GameObject> objToCheck, GameObject pCompare)
    {
        for (int i = 0; i < objToCheck.Count; i++)
        {
            if (objToCheck[i] == pCompare)
            {
                return true;
            }
        }

        return false;
    }

    // 檢查地自己是否被更上層Canvas或是3D物件  給遮住(重疊)
    private bool IsOccluded()
    {
        bool isOccluded = false;

        // The button, objectA and objectB are the objects allowed to be hit first.
        List<GameObject> allowToCheck = new List<GameObject>();
        if (objectA != null)
        {
            allowToCheck.Add(objectA);
        }

        if (objectB != null)
        {
            allowToCheck.Add(objectB);
        }

        allowToCheck.Add(transform.gameObject);

        RectTransform rectTransform = transform.GetComponent<RectTransform>();
        if (rectTransform == null)
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // With no collider under the pointer, the button counts as not occluded.
            if (Physics.Raycast(ray, out hit))
            {//caculate ray(mouse position)
                Transform objectHit = hit.transform;

                if (this.CompareGameObject(allowToCheck, objectHit.gameObject))
                {
                    isOccluded = false;
                }
                else
                {
                    isOccluded = true;
                }
            }
        }
        else
        {
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            pointer.position = Input.mousePosition;

            List<RaycastResult> raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointer, raycastResults);

            // EventSystem results come sorted nearest first, so the first hit with an Image is the
            // topmost graphic; text-only or image-less hits are skipped. A child of the button
            // that has its own Image counts as an occluder.
            if (raycastResults.Count > 0)
            {
                GameObject targetHit = null;
                for (int i = 0; i < raycastResults.Count; i++)
                {//不知何由 raycastResults[i].gameObject會為Missing 故filter出來
                    if (raycastResults[i].gameObject != null && raycastResults[i].gameObject.GetComponent<Image>() != null)
                    {
                        targetHit = raycastResults[i].gameObject;
                        break;
                    }
                }

                if (targetHit != null)
                {
                    if (this.CompareGameObject(allowToCheck, targetHit))
                    {
                        isOccluded = false;
                    }
                    else
                    {
                        isOccluded = true;
                    }
                }
            }
        }

        return isOccluded;
    }//IsOccluded

    //計算自定義Rect 或是 Collider Rect的Center與尺寸
    private void ComputeRectCenterAndSize(out Vector3 vCenter, out Vector2 vRectSize)
    {
        vCenter = transform.position;
        vRectSize = customRectSize;

        RectTransform rectTransform = transform.GetComponent<RectTransform>();
        // The box is the min and max of the four world corners, which also covers rotated rects;
        // the Vector3 difference drops z when assigned to the Vector2 size.
        if (rectTransform != null && useCustomRect == false)
        {
            Vector3[] rectCorners = new Vector3[4];
            rectTransform.GetWorldCorners(rectCorners);

            Vector3 lBound = rectCorners[0];
            Vector3 hBound = rectCorners[0];
            for (int i = 1; i < rectCorners.Length; ++i)
            {
                if (lBound.x > rectCorners[i].x)
                {
                    lBound.x = rectCorners[i].x;
                }

                if (lBound.y > rectCorners[i].y)
                {
                    lBound.y = rectCorners[i].y;
                }

                if (lBound.z > rectCorners[i].z)
                {
                    lBound.z = rectCorners[i].z;
                }

                if (hBound.x < rectCorners[i].x)
                {
                    hBound.x = rectCorners[i].x;
                }

                if (hBound.y < rectCorners[i].y)
                {
                    hBound.y = rectCorners[i].y;
                }

                if (hBound.z < rectCorners[i].z)
                {
                    hBound.z = rectCorners[i].z;
                }
            }

            vCenter = 0.5f * (lBound + hBound);
            vRectSize = hBound - lBound;
        }
        else if (rectTransform == null && useCustomRect == false)
        {
            Debug.LogWarning("[OmniButton] <" + transform.name + "> is not UGUI! Activate useCustomRect to TRUE!!");
            // The warning is logged once, because the custom rect is switched on and used from
            // then on.
            useCustomRect = true;
        }
    }//ComputeRectCenterAndSize

    //計算自定義Rect座標轉Min和Max AABB(Axis-Aligned Bounding Box) 軸對其最小包圍
    private void ComputeRectAABB(out Vector3 vAABBMin, out Vector3 vAABBMax)
    {
        Vector3 vCenter = new Vector3();
        Vector2 vRectSize = new Vector2();
        ComputeRectCenterAndSize(out vCenter, out vRectSize);

        // z is left at zero, so the box's min and max share the centre's depth.
        Vector3 halfVectorToMax = new Vector3(0.5f * vRectSize.x, 0.5f * vRectSize.y, 0.0f);
        vAABBMin = vCenter - halfVectorToMax;
        vAABBMax = vCenter + halfVectorToMax;
    }

    //將物件OFF或ON
    private void ShowObjVisibility(GameObject pObj, bool bON)
    {
        // Refuses to deactivate its own object, which would stop this component's Update.
        if (pObj == gameObject)
        {
            Debug.LogError("[OmniButton] <" + transform.name + "> Do not use Self as objectA/objectB!");
        }
        else if (pObj != null)
        {
            pObj.SetActive(bON);
        }
    }

    //Button功能相關範例
    public void OnClickUp(System.Action pCallback)
    {
        // Callbacks accumulate; registering the same one twice makes it run twice per event.
        mbrActOnClickUp += pCallback;
    }

    public void OnClickDown(System.Action pCallback)
    {
        mbrActOnClickDown += pCallback;
    }

    public void OnHold(double dSeconds, System.Action pCallback)
    {
        // A non-positive duration is rejected, and both the callback and the existing hold time
        // are left unchanged.
        if (dSeconds > 0)
        {
            mbrActOnHold += pCallback;
            mbrHoldTime = dSeconds;
        }
        else
        {
            Debug.LogError("[OmniButton] <" + transform.name + "> dSeconds must has value >0 !!");
        }
    }

    public void SwitchToggle(bool bON)
    {
        // objectA is shown when bON is true and objectB when it is false.
        ShowObjVisibility(objectA, bON);
        ShowObjVisibility(objectB, !bON);
    }

    public void SwitchCheckbox(bool bChecked)
    {
        // Only objectB is shown or hidden; objectA is left as it is.
        ShowObjVisibility(objectB, bChecked);
    }
} //~OmniButton
