/*
 * Holds the shared output mode; UI_RecordButton reads 0 as photo mode.
 */
using UnityEngine;


public class UI_VideoOutPutMode : MonoBehaviour
{
    public static int NowMode;


} 
