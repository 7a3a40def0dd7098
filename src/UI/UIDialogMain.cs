/*
 * Plays a sequence of localized dialog lines next to an avatar that slides in and out. BeginDialog
 * copies the ids and slides the avatar in, and a coroutine shows the first line once the move
 * ends. Each accepted tap hides the current line and shows the next one after the scale time. When
 * the lines run out, the avatar slides out and the panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogMain : UIBase
{
    public Image _imgBgMask;
    public GameObject _goBottom;
    public GameObject _groupDialog;
    public GameObject _groupAvatar;

    public BaseScale _basescaleDialog;
    public BaseMove _basemoveAvatar;

    public Text _txtDialogContent;

    private List<int> m_lstInfoId = new List<int>();
    private int m_nIndex = 0;

    public Vector3 m_vecAvatarHidePos;
    public Vector3 m_vecAvatarShowPos;
    public float m_fAvatarMoveTime = 0.5f;

    public float m_fDialogAniTime = 0.5f;

    void Start()
    {
        MatchScreen();
        // Only the y of both avatar positions comes from the avatar's current position; x and z
        // come from the inspector.
        m_vecAvatarHidePos.y = _basemoveAvatar.GetLocalPos().y;
        m_vecAvatarShowPos.y = _basemoveAvatar.GetLocalPos().y;

        // Matches the dialog scale time to the delay OnTapMe waits before showing the next line.
        _basescaleDialog.m_fScaleTime = m_fDialogAniTime;
    }

    void Update()
    {
        // Another UI placed on top of this one ends the dialog.
        if (IsVisible() && (false == IsLastSibling()))
        {
            EndDialog();
        }
    }

    private void MatchScreen()
    {
        MatchScreenBottom(_goBottom);
    }

    public void BeginDialog(List<int> lstInfoId)
    {
        Open();

        m_lstInfoId.Clear();
        for(int i=0 ;i< lstInfoId.Count ; ++i)
        {
            m_lstInfoId.Add(lstInfoId[i]);
        }

        m_nIndex = 0;

        // The dialog box stays hidden while the avatar slides in, and appears after the avatar
        // move time.
        SetDialogVisible(false);
        BeginAvatarShow();

        StartCoroutine(DelayShowDialog(m_fAvatarMoveTime));
    }

    private void SetDialogVisible(bool bVisible)
    {
        _groupDialog.SetActive(bVisible);
    }

    private void BeginAvatarShow()
    {
        _basemoveAvatar.BeginMove(m_vecAvatarHidePos, m_vecAvatarShowPos, m_fAvatarMoveTime);
    }

    private void BeginAvatarHide()
    {
        _basemoveAvatar.BeginMove(m_vecAvatarShowPos, m_vecAvatarHidePos, m_fAvatarMoveTime);
    }

    private IEnumerator DelayShowDialog(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        ShowDialog();
    }

    public void ShowDialog()
    {
        // Running past the last id, or an empty list, ends the dialog; this is how the tap after
        // the final line closes it.
        if ((null == m_lstInfoId) || m_lstInfoId.Count == 0 || m_nIndex < 0 || m_nIndex >= m_lstInfoId.Count)
        {
            EndDialog();
            return;
        }

        SetDialogVisible(true);

        int nInfoId = m_lstInfoId[m_nIndex];
        m_nIndex += 1;

        _txtDialogContent.text = Configures.GetInfo(nInfoId);

        BeginDialogAnimation();
    }

    private void BeginDialogAnimation()
    {
        _basescaleDialog.BeginScale(false, 0f);
        _basescaleDialog.SetInitAndDestScale(0.01f, 1f);
    }

    private void HideDialogAnimation()
    {
        _basescaleDialog.EndHalt();
    }

    public void EndDialog()
    {
        // The avatar slides out, and the panel closes once that move time has passed.
        StartCoroutine(DelayClose(m_fAvatarMoveTime));

        BeginAvatarHide();
    }

    private IEnumerator DelayClose(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        Close();
    }

    public void OnTapMe()
    {
        if(!CanTap())
        {
            return;
        }
        
        HideDialogAnimation();

        StartCoroutine(DelayShowDialog(m_fDialogAniTime));
    }

    private bool CanTap()
    {
        // Taps are accepted only while the dialog scale reports it is halting; otherwise they are
        // ignored.
        if(false == _basescaleDialog.IsHalting())
        {
            return false;
        }
        return true;
    }
}
