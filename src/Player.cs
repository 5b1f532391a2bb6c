/*
 * Each frame this component reads the rotation axis and buttons plus four paddle buttons, reports
 * each button press to GameManager with a one-letter code, and turns the body in 90-degree steps.
 * The turn itself is animated by a coroutine, while the logical angle jumps to its new value at
 * once. Each paddle button names a screen direction, and the current angle decides which paddle
 * sits there. SetPaddleColors must run first, since it caches the Paddle scripts the key handlers
 * call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public float defaultInputDelay = 0.1f;
    public float rotationSpeedMagnitude = 0f;

    public string keyNorth = "Fire1";
    public string keySouth = "Jump";
    public string keyEast = "Fire2";
    public string keyWest = "Fire3";

    bool rotating = false;
    Rigidbody2D rb2d;

    /// <summary>
    /// Grows by plus or minus 90 per turn and is never wrapped, so two counterclockwise turns give
    /// 180 and a later clockwise turn gives 90.
    /// </summary>
    float targetAngle = 0;
    float inputDelay = 0;
    float direction = 0;
    /// <summary>
    /// Logical angle used to map buttons to paddles; it takes the target value immediately, not the
    /// mid-animation rotation.
    /// </summary>
    float currentAngle = 0;

    public GameObject paddleNorth;
    public GameObject paddleSouth;
    public GameObject paddleEast;
    public GameObject paddleWest;

    Paddle paddleScriptNorth;
    Paddle paddleScriptSouth;
    Paddle paddleScriptEast;
    Paddle paddleScriptWest;

    Animator animator;
    /// <summary>
    /// Last frame's "Rotation" axis value, used to detect the moment the axis leaves rest.
    /// </summary>
    float prevAxisHorizontal;
    float prevAxisVertical;

    public SpriteRenderer rendererNorth;
    public SpriteRenderer rendererSouth;
    public SpriteRenderer rendererEast;
    public SpriteRenderer rendererWest;

    void Start()
    {       
        rotating = false;
        rb2d = GetComponent<Rigidbody2D>();
        currentAngle = rb2d.rotation;
        animator = GetComponent<Animator>();
        // The animator stays off until PlayAnimationWin or PlayAnimationGameOver turns it on.
        animator.enabled = false;
        prevAxisVertical = 0;
        prevAxisHorizontal = 0;

        SetPaddleColors();
    }

    /// <summary>
    /// Copies GameManager's four colors to the indicator renderers and paddle sprites, caches each
    /// Paddle script and tags it with its GameManager direction constant.
    /// </summary>
    void SetPaddleColors()
    {
        rendererNorth.color = GameManager.instance.colorNorth;
        paddleNorth.GetComponent<SpriteRenderer>().color = rendererNorth.color;
        paddleScriptNorth = paddleNorth.GetComponent<Paddle>();
        paddleScriptNorth.paddleType = GameManager.NORTH;

        rendererEast.color = GameManager.instance.colorEast;
        paddleEast.GetComponent<SpriteRenderer>().color = rendererEast.color;
        paddleScriptEast = paddleEast.GetComponent<Paddle>();
        paddleScriptEast.paddleType = GameManager.EAST;

        rendererSouth.color = GameManager.instance.colorSouth;
        paddleSouth.GetComponent<SpriteRenderer>().color = rendererSouth.color;
        paddleScriptSouth = paddleSouth.GetComponent<Paddle>();
        paddleScriptSouth.paddleType = GameManager.SOUTH;

        rendererWest.color = GameManager.instance.colorWest;
        paddleWest.GetComponent<SpriteRenderer>().color = rendererWest.color;
        paddleScriptWest = paddleWest.GetComponent<Paddle>();
        paddleScriptWest.paddleType = GameManager.WEST;
    }

    void Update()
    {
        // After a win or game over, no input is read.
        if (GameManager.instance.isWin || GameManager.instance.isGameOver) return;

        if (inputDelay > 0)
        {
            inputDelay -= Time.deltaTime;
        }

        float axis = Input.GetAxis("Rotation");

        // A turn fires only if the axis was at rest (within 0.01) last frame, so holding it gives
        // one 90-degree turn per push instead of one per frame. Axis turns are not reported to
        // GameManager.
        if (Mathf.Abs(prevAxisHorizontal) < 0.01f)
        {
            if (axis >= 0.01f)
            {
                RotateCounterClockwise();
            }
            if (axis <= -0.01f)
            {
                RotateClockwise();
            }
        }

        prevAxisHorizontal = axis;

        // The else-if means that if both rotation buttons go down in the same frame, only the
        // clockwise one is handled.
        if (Input.GetButtonDown("RotateClockwise"))
        {
            GameManager.instance.OnPlayerAction("+");
            RotateClockwise();
        }
        else if (Input.GetButtonDown("RotateCounterClockwise"))
        {
            GameManager.instance.OnPlayerAction("-");
            RotateCounterClockwise();
        }

        if (Input.GetButtonDown("PaddleNorth"))
        {
            GameManager.instance.OnPlayerAction("N");
            OnKeyNorth();
        }

        if (Input.GetButtonDown("PaddleSouth"))
        {
            GameManager.instance.OnPlayerAction("S");
            OnKeySouth();
        }

        if (Input.GetButtonDown("PaddleEast"))
        {
            GameManager.instance.OnPlayerAction("E");
            OnKeyEast();
        }

        if (Input.GetButtonDown("PaddleWest"))
        {
            GameManager.instance.OnPlayerAction("W");
            OnKeyWest();
        }
    }

    float CurrentEulerAngles()
    {
        // Brings the angle into 0 to 360: C# keeps the sign of the remainder, so -90 gives -90,
        // then 270; 450 gives 90.
        float angle = currentAngle % 360;
        if (angle < 0) angle = 360 + angle;
        return angle;
    }

    /// <summary>
    /// If the body has turned 90 degrees counterclockwise, the east paddle now sits at the top, so
    /// it receives the north key. An angle that is not exactly 0, 90, 180 or 270 triggers no
    /// paddle.
    /// </summary>
    void OnKeyNorth()
    {
        float currentAngle = CurrentEulerAngles();

        if (currentAngle == 0)
        {
            paddleScriptNorth.OnKey();
        }
        else if (currentAngle == 90)
        {
            paddleScriptEast.OnKey();
        }
        else if (currentAngle == 180)
        {
            paddleScriptSouth.OnKey();
        }
        else if (currentAngle == 270)
        {
            paddleScriptWest.OnKey();
        }
    }

    /// <summary>
    /// Same mapping as OnKeyNorth, shifted one step: at 90 the south paddle sits on the east side.
    /// </summary>
    void OnKeyEast()
    {
        float currentAngle = CurrentEulerAngles();

        if (currentAngle == 0)
        {
            paddleScriptEast.OnKey();
        }
        else if (currentAngle == 90)
        {
            paddleScriptSouth.OnKey();
        }
        else if (currentAngle == 180)
        {
            paddleScriptWest.OnKey();
        }
        else if (currentAngle == 270)
        {
            paddleScriptNorth.OnKey();
        }
    }

    /// <summary>
    /// At 180 the north paddle sits at the bottom and takes the south key.
    /// </summary>
    void OnKeySouth()
    {
        float currentAngle = CurrentEulerAngles();

        if (currentAngle == 0)
        {
            paddleScriptSouth.OnKey();
        }
        else if (currentAngle == 90)
        {
            paddleScriptWest.OnKey();
        }
        else if (currentAngle == 180)
        {
            paddleScriptNorth.OnKey();
        }
        else if (currentAngle == 270)
        {
            paddleScriptEast.OnKey();
        }
    }

    /// <summary>
    /// At 90 the north paddle sits on the west side.
    /// </summary>
    void OnKeyWest()
    {
        float currentAngle = CurrentEulerAngles();

        if (currentAngle == 0)
        {
            paddleScriptWest.OnKey();
        }
        else if (currentAngle == 90)
        {
            paddleScriptNorth.OnKey();
        }
        else if (currentAngle == 180)
        {
            paddleScriptEast.OnKey();
        }
        else if (currentAngle == 270)
        {
            paddleScriptSouth.OnKey();
        }
    }

    public void PlayAnimationWin()
    {
        animator.enabled = true;
        animator.SetTrigger("win");
    }

    public void PlayAnimationGameOver()
    {
        animator.enabled = true;
        animator.SetTrigger("gameover");
    }

    void RotateCounterClockwise()
    {
        // Reset on every turn and counted down in Update.
        inputDelay = defaultInputDelay;
        targetAngle += 90;
        currentAngle = targetAngle;
        direction = 1;
        // A coroutine started by an earlier turn keeps running beside this one and reads the same
        // shared targetAngle and direction.
        StartCoroutine(SmoothRotation());
    }

    void RotateClockwise()
    {
        inputDelay = defaultInputDelay;
        targetAngle += -90;
        currentAngle = targetAngle;
        direction = -1;
        StartCoroutine(SmoothRotation());
    }

    protected IEnumerator SmoothRotation()
    {
        // If the body is already at or past the target, the loop is skipped.
        bool check = (direction > 0 && rb2d.rotation < targetAngle) || (direction < 0 && rb2d.rotation > targetAngle);

        while (check)
        {
            // Needs a positive rotationSpeedMagnitude to advance. For example, at 600 degrees per
            // second and 0.016 s per frame, each step is 9.6 degrees.
            float newRotation = rb2d.rotation + rotationSpeedMagnitude * direction * Time.deltaTime;

            check = (direction > 0 && newRotation < targetAngle) || (direction < 0 && newRotation > targetAngle);

            if (check)
            {
                rb2d.MoveRotation(newRotation);
            }
            else
            {
                // On overshoot it snaps to the exact target: from 85 with a 9.6 step it stops at
                // 90, not 94.6, so the angle stays a multiple of 90.
                rb2d.MoveRotation(targetAngle);
            }

            // One step per frame.
            yield return null;
        }

        rotating = false;
    }
}
