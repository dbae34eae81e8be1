/*
 * Turns touch input into avatar rotation and camera movement. With one finger, the avatar either
 * rotates or the capture camera pans, depending on what the first raycast hit; with two fingers, a
 * pinch moves the camera along z. The one-finger mode is latched on the first hit and cleared only
 * when every finger lifts. After each pinch frame, offsets derived from the camera's z travel
 * shift the pan limits, and the camera is pushed back inside them. SetUpAvatarTouchControl must
 * run before Update, because it assigns the camera and records the origins that every limit is
 * measured from.
 */
using UnityEngine;

/// <summary>
/// The active one-finger gesture. While the value is none, the next raycast may pick a gesture.
/// </summary>
public enum Avatar_OneFinger_Control_Status{
    none,
    Rotate,
    Position
}

namespace Rennerio
{
    public class AvatarTouchControl : MonoBehaviour
    {

        public Camera Capture_Camera;

        [Header("Move Setting")]
        public float Position_Limit_X_axis = 2.25f;
        public float Position_Limit_Y_Top = 4.5f;
        public float Position_Limit_Y_Bottom = 3f;
        public float Move_Speed = 0.15f;

        [Header("Rotate Setting")]
        public float RotateStartForce_X_axis = 5.0f;
        public float RotateStartForce_Y_axis = 5.0f;
        /// <summary>
        /// Tilt is clamped to [-MinLimit, MaxLimit], so MinLimit is a positive magnitude. The
        /// defaults give -20 to 20 degrees.
        /// </summary>
        public float Rotate_Y_axis_MinLimit = 20f;
        public float Rotate_Y_axis_MaxLimit = 20f;
        public float Rotate_Speed_X_axis = 20f;
        public float Rotate_Speed_Y_axis = 50f;

        [Header("Scale Setting")]
        public float Scale_MaxLimit = 5f;
        public float Scale_MinLimit = 2f;
        public float Scale_Speed = 1000f;


        // Scale Dis
        private float Scale_Dis_Start = 0.0f;           //距離，紀錄撥放中的值
        private float Scale_Dis_BeforeCalculate = 0.0f; //距離，放大/縮小中心點
        private float Scale_Dis_AfterCalculate = 0.0f;

        private Avatar_OneFinger_Control_Status OneFinger_Control_Status;



        // 紀錄初始化中心點和Camera
        private Vector3 Avatar_OriginalPosition;
        //紀錄Z軸移動中心點偏移量
        private float Position_OffsetY;
        private float Position_OffsetX;
        /// <summary>
        /// Both origins are captured in SetUpAvatarTouchControl and stay zero vectors until it
        /// runs.
        /// </summary>
        private Vector3 Camera_OriginalPosition;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (Input.touchCount == 1)
            {
                RaycastHit hit;
                // The raycast runs every one-finger frame, but the status changes only while it is
                // none. A drag that started on the avatar therefore keeps rotating after the
                // finger leaves it.
                Ray ray = Capture_Camera.ScreenPointToRay(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y));
                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    // A hit on any object with this GameObject's name starts rotation. A hit on
                    // anything tagged ModelCamera starts panning.
                    if (hit.transform.name == this.gameObject.name && OneFinger_Control_Status == Avatar_OneFinger_Control_Status.none)
                    {
                        OneFinger_Control_Status = Avatar_OneFinger_Control_Status.Rotate;
                    }
                    else if (hit.transform.tag == "ModelCamera" && OneFinger_Control_Status == Avatar_OneFinger_Control_Status.none)
                    {
                        OneFinger_Control_Status = Avatar_OneFinger_Control_Status.Position;
                    }
                }

                if (OneFinger_Control_Status == Avatar_OneFinger_Control_Status.Rotate)
                {
                    // The angles are read back from the transform each frame and mapped to
                    // -180..180, so the clamp below works across the 0/360 wrap.
                    float _x_axis = get_Xaxis_angle();    // 得到Character目前的X軸(角度)
                    float _y_axis = get_Yaxis_angle();    // 得到Character目前的Y軸(角度)

                    // Motion inside the ±threshold dead zone leaves this axis unchanged. For
                    // example, a deltaPosition.y of 10 at 1/60 s with speed 20 adds about 3.3
                    // degrees. Unscaled time keeps rotation working when Time.timeScale is 0.
                    if (Input.touches[0].deltaPosition.y > RotateStartForce_X_axis //大於開始撥放離p0左邊的力道
                        || Input.touches[0].deltaPosition.y < -RotateStartForce_X_axis) // 或小於開始撥放離p0右邊的力道，皆可開始撥放
                    {
                        _x_axis = _x_axis + Input.touches[0].deltaPosition.y * Time.unscaledDeltaTime * Rotate_Speed_X_axis;
                    }

                    if (Input.touches[0].deltaPosition.x > RotateStartForce_Y_axis
                        || Input.touches[0].deltaPosition.x < -RotateStartForce_Y_axis)
                    {
                        // The negative speed flips the sign of horizontal motion before it turns
                        // the avatar around y.
                        _y_axis = _y_axis + Input.touches[0].deltaPosition.x * Time.unscaledDeltaTime * -Rotate_Speed_Y_axis;
                    }

                    _x_axis = Mathf.Clamp(_x_axis, -Rotate_Y_axis_MinLimit, Rotate_Y_axis_MaxLimit);

                    // z is forced to 0, so any roll on the transform is discarded.
                    this.transform.localEulerAngles = new Vector3(_x_axis, _y_axis, 0);
                }
                else if (OneFinger_Control_Status == Avatar_OneFinger_Control_Status.Position)
                {
                    // The camera moves opposite to the finger, and only while it is still inside
                    // the limit on the side it is heading toward. The half-width of that limit
                    // shrinks by Position_OffsetX.
                    if ((Capture_Camera.transform.position.x < (Avatar_OriginalPosition.x + Position_Limit_X_axis + -Position_OffsetX)
                        && Input.touches[0].deltaPosition.x < 0)
                        || (Capture_Camera.transform.position.x > Avatar_OriginalPosition.x + -Position_Limit_X_axis + Position_OffsetX
                        && Input.touches[0].deltaPosition.x > 0))
                    {
                        // The delta is capped at 6 per frame in each direction. A swipe of -20
                        // moves the camera +6 × Move_Speed × frame time.
                        if (Input.touches[0].deltaPosition.x < 0)
                        {
                            Capture_Camera.transform.position = Capture_Camera.transform.position + new Vector3(-(Input.touches[0].deltaPosition.x > -6 ? Input.touches[0].deltaPosition.x : -6) * Move_Speed * Time.unscaledDeltaTime, 0);
                        }
                        else if (Input.touches[0].deltaPosition.x > 0)
                        {
                            Capture_Camera.transform.position = Capture_Camera.transform.position + new Vector3(-(Input.touches[0].deltaPosition.x < 6 ? Input.touches[0].deltaPosition.x : 6) * Move_Speed * Time.unscaledDeltaTime, 0);
                        }
                    }

                    // Vertical panning follows the same opposite-direction rule with no cap. The
                    // top limit is raised by |OffsetY| only when OffsetY is negative; the bottom
                    // limit moves by OffsetY.
                    if ((Capture_Camera.transform.position.y < (Avatar_OriginalPosition.y + Position_Limit_Y_Top + (Position_OffsetY < 0 ? -Position_OffsetY : 0)) && Input.touches[0].deltaPosition.y < 0)
                        || (Capture_Camera.transform.position.y > Avatar_OriginalPosition.y + (-Position_Limit_Y_Bottom + Position_OffsetY) && Input.touches[0].deltaPosition.y > 0))
                    {
                        Capture_Camera.transform.position = Capture_Camera.transform.position + new Vector3(0, -Input.touches[0].deltaPosition.y * Move_Speed * Time.unscaledDeltaTime);
                    }
                }


            }
            else if (Input.touchCount == 2)
            {
                if ((Input.touches[0].phase == TouchPhase.Stationary && Input.touches[1].phase == TouchPhase.Stationary)   // 2指不動
                    || (Input.touches[0].phase == TouchPhase.Began && Input.touches[1].phase == TouchPhase.Began)) // 2指按下
                {
                    Scale_Dis_Start = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                }
                else if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved) // 任一指移動
                {
                    // A positive delta means the fingers spread since the baseline; a negative
                    // delta means they closed.
                    Scale_Dis_BeforeCalculate = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                    Scale_Dis_AfterCalculate = Scale_Dis_BeforeCalculate - Scale_Dis_Start;

                    // && binds tighter than ||, so this reads as (near enough and closing) or (far
                    // enough and spreading).
                    if (Vector3.Distance(Capture_Camera.transform.position, transform.position) < Scale_MaxLimit && Scale_Dis_AfterCalculate < 0
                        || Vector3.Distance(Capture_Camera.transform.position, transform.position) > Scale_MinLimit && Scale_Dis_AfterCalculate > 0)
                    {
                        // The delta is capped at ±80, which bounds each frame's step at 80 /
                        // Scale_Speed.
                        if (Scale_Dis_AfterCalculate < -80)             //限制最大縮放值
                        {
                            Scale_Dis_AfterCalculate = -80;
                        }
                        else if (Scale_Dis_AfterCalculate > 80)
                        {
                            Scale_Dis_AfterCalculate = 80;
                        }

                        // A zero speed, the default in SetUpAvatarTouchControl, leaves Update
                        // here, so the division below never sees zero.
                        if (Scale_Speed == 0)
                        {
                            return;
                        }

                        // The step is delta / Scale_Speed. With a delta of 80 and a speed of 1000,
                        // the camera moves 0.08 units along z in one frame.
                        Capture_Camera.transform.position = Capture_Camera.transform.position + Vector3.forward * Scale_Dis_AfterCalculate / Scale_Speed;
                    }

                    // The offsets are recomputed on every moving pinch frame, even when no zoom
                    // step was taken. For example, camera z -8, avatar z 0 and starting camera z
                    // -10 give OffsetY 2 and OffsetX 0.6.
                    Position_OffsetY = Capture_Camera.transform.position.z - this.transform.position.z - Camera_OriginalPosition.z;
                    Position_OffsetX = (Capture_Camera.transform.position.z - this.transform.position.z - Camera_OriginalPosition.z) * 0.3f;

                    // A camera outside the pan range is pushed back toward the centre by |OffsetX|
                    // in one step, not snapped to the limit.
                    if (Capture_Camera.transform.position.x > Avatar_OriginalPosition.x + (Position_Limit_X_axis + -Position_OffsetX))
                    {
                        Capture_Camera.transform.position = new Vector3(Capture_Camera.transform.position.x - (Position_OffsetX > 0 ? Position_OffsetX : -Position_OffsetX), Capture_Camera.transform.position.y, Capture_Camera.transform.position.z);
                    }
                    else if (Capture_Camera.transform.position.x < Avatar_OriginalPosition.x + (-Position_Limit_X_axis + Position_OffsetX))
                    {
                        Capture_Camera.transform.position = new Vector3(Capture_Camera.transform.position.x + (Position_OffsetX < 0 ? -Position_OffsetX : Position_OffsetX), Capture_Camera.transform.position.y, Capture_Camera.transform.position.z);
                    }

                    // The top check uses the fixed limit, while the bottom check includes OffsetY.
                    // Each correction moves the camera by |OffsetY|.
                    if (Capture_Camera.transform.position.y > Avatar_OriginalPosition.y + Position_Limit_Y_Top)
                    {
                        Capture_Camera.transform.position = new Vector3(Capture_Camera.transform.position.x, Capture_Camera.transform.position.y - (Position_OffsetY > 0 ? Position_OffsetY : -Position_OffsetY), Capture_Camera.transform.position.z);
                    }

                    if (Capture_Camera.transform.position.y < Avatar_OriginalPosition.y + (-Position_Limit_Y_Bottom + Position_OffsetY))
                    {
                        Capture_Camera.transform.position = new Vector3(Capture_Camera.transform.position.x, Capture_Camera.transform.position.y + (Position_OffsetY < 0 ? -Position_OffsetY : Position_OffsetY), Capture_Camera.transform.position.z);
                    }
                }
            }

            // Lifting every finger is the only way to leave a one-finger mode. This check sits
            // outside the branches, so it runs every frame.
            if (Input.touchCount == 0)
            {
                OneFinger_Control_Status = Avatar_OneFinger_Control_Status.none;
            }
        }

        /// <summary>
        /// Unity reports Euler angles in 0..360. Values from 180 up are shifted down by 360, so 350
        /// becomes -10 and 90 stays 90.
        /// </summary>
        private float get_Xaxis_angle()
        {

            float _x_axis = transform.localEulerAngles.x;   //拿到物件的x軸角度            
            if ((_x_axis <= 360 && _x_axis >= 180)) //之轉換角度
            {
                _x_axis = _x_axis - 360;
            }
            return _x_axis;
        }

        /// <summary>
        /// Uses the same mapping for the y angle: 200 becomes -160.
        /// </summary>
        private float get_Yaxis_angle()
        {
            float _y_axis = transform.localEulerAngles.y;   //拿到物件的y軸角度            
            if ((_y_axis <= 360 && _y_axis >= 180)) //之轉換角度
            {
                _y_axis = _y_axis - 360;
            }
            return _y_axis;
        }

        /// <summary>
        /// Moves the first child rather than this object, so touch rotation still pivots around
        /// this transform.
        /// </summary>
        public void SetAvatarPosition(Vector3 position)
        {
            this.transform.GetChild(0).localPosition = position;
        }

        /// <summary>
        /// Omitted speeds default to 0, which stops panning and rotation and makes a pinch return
        /// early. Capture_Camera must be non-null, because its position is read immediately.
        /// </summary>
        public void SetUpAvatarTouchControl(Camera Capture_Camera = null, float Move_Speed = 0, float Rotate_Speed_X_axis = 0, float Rotate_Speed_Y_axis = 0, float Scale_Speed = 0)
        {
            this.Capture_Camera = Capture_Camera;
            this.Move_Speed = Move_Speed;
            this.Rotate_Speed_X_axis = Rotate_Speed_X_axis;
            this.Rotate_Speed_Y_axis = Rotate_Speed_Y_axis;
            this.Scale_Speed = Scale_Speed;
            // These origin snapshots are taken only here, so the pan limits stay relative to where
            // the camera and avatar were at setup.
            Camera_OriginalPosition = Capture_Camera.transform.position;
            Avatar_OriginalPosition = this.transform.position;
        }

        /// <summary>
        /// Both values are magnitudes; tilt ends up within [-min, max].
        /// </summary>
        public void SetUpAvatarRotate(float Rotate_Y_axis_MinLimit = 20f, float Rotate_Y_axis_MaxLimit = 20f){
            this.Rotate_Y_axis_MinLimit = Rotate_Y_axis_MinLimit;
            this.Rotate_Y_axis_MaxLimit = Rotate_Y_axis_MaxLimit;
        }

        /// <summary>
        /// Replaces the pan half-width and the top and bottom margins, all measured from the
        /// avatar's setup position.
        /// </summary>
        public void setUpViewOutline(float Position_Limit_X_axis, float Position_Limit_Y_Top, float Position_Limit_Y_Bottom){
            this.Position_Limit_X_axis = Position_Limit_X_axis;
            this.Position_Limit_Y_Top = Position_Limit_Y_Top;
            this.Position_Limit_Y_Bottom = Position_Limit_Y_Bottom;
        }
    }
}
