/*
 * Record button that starts and stops capture in one of two ways: through an iVid component on the
 * record camera, or, for ReplayKit, only by toggling the camera and a flag. Both paths swap the
 * button image between start_img and stop_img. Whatever the kind, StopRecord then asks
 * UI_DressView to bring in the output top buttons and video output mode. It also turns off the
 * record collider on UI_RecordButton and turns the rotate collider back on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Pref_RecordButton : MonoBehaviour
{
    public Record_kind kind;
    /// <summary>
    /// 在此記錄自定義錄影的相機
    /// </summary>
    public Camera record_camera;
    /// <summary>
    /// 錄影按鈕的圖片資源，如果使用iVid
    /// </summary>
    public Sprite start_img;
    /// <summary>
    /// 停止錄影按鈕的圖片資源，如果使用iVid
    /// </summary>
    public Sprite stop_img;

    /// <summary>
    /// iVid 錄影控制實例
    /// </summary>
    iVid recorder;

    Image m_PressSprite;
    public static Pref_RecordButton Instance;

    #region Variable
    #region ReplayKit
    bool isRecording;
    #endregion
    #endregion

    #region Unity function
    void Awake()
    {
        Instance = this;
        // record_camera must be assigned before Awake. For ReplayKit the iVid lookup may come back
        // empty, and recorder is read only in the iVid cases.
        recorder = record_camera.GetComponent<iVid>();
        m_PressSprite = GetComponent<Image>();
    }
    #endregion

    #region Public Function
    /// <summary>
    /// 開始錄影
    /// </summary>
    public void StartRecord()
    {
        switch (kind)
        {
            case Record_kind.iVid:
                record_camera.gameObject.SetActive(true);
                m_PressSprite.sprite = stop_img;
                // The file name uses the 12-hour "hh" format with no AM/PM marker, so 09:05:07 in
                // the morning and 21:05:07 in the evening both give "DralaTra_yyyy_MM_dd 09 05 07".
                recorder.StartVideoRecording("DralaTra_" + System.DateTime.Now.ToString("yyyy_MM_dd hh mm ss"));
                break;
            case Record_kind.ReplayKit:
                isRecording = true;
                record_camera.gameObject.SetActive(true);
                m_PressSprite.sprite = stop_img;
                CheckRecord();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 停止錄影
    /// </summary>
    public void StopRecord()
    {
        // Unlike StartRecord, a kind that matches no case still runs the UI restore below.
        switch (kind)
        {
            case Record_kind.iVid:
                record_camera.gameObject.SetActive(false);
                m_PressSprite.sprite = start_img;
                recorder.StopAndSave();
                break;
            case Record_kind.ReplayKit:
                isRecording = false;
                record_camera.gameObject.SetActive(false);
                m_PressSprite.sprite = start_img;
                break;
        }
        UI_DressView.Instance.DoOutputTopButtonIn();
        UI_DressView.Instance.DoVideoOutputModeIn();
        UI_RecordButton.Instance.m_C_RecordColider.SetActive(false);
        UI_RecordButton.Instance.m_RotateCollider.SetActive(true);

    }

    public void CheckRecord()
    {
        StartCoroutine(IE_CheckRecord());
    }

    public IEnumerator IE_CheckRecord()
    {
        // isRecording is read once, when the coroutine begins, so calling StopRecord during the
        // two-second wait does not end it early.
        if (isRecording)
        {
            yield return new WaitForSeconds(2);
        }
    }
    #endregion
}
