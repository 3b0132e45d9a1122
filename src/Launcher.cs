/*
 * Turns a touch or mouse point into the aim line. The direction from the launcher to the point is
 * clamped to aim upward, a ray on the BallAndWall layer measures the line's length, and the
 * pointer is rotated to match.
 */
using UnityEngine;


/// <summary>
/// 發射裝置
/// </summary>
public class Launcher : MonoBehaviour
{
    private Ray2D ray2d = new Ray2D(Vector2.zero, Vector2.zero);
    public SightLien sightLien;
    public GameObject pointer;

    private Vector2 launcherPos;
    private Vector2 velocity;
    private RaycastHit2D info;
    public Vector2 GetLienDirection()
    {
        return pointer.transform.up;
    }

    /// <summary>
    /// 給滑鼠或手指座標操作瞄準線轉向
    /// </summary>
    /// <param name="v"></param>
    public void SetMouseP(Vector2 v)
    {
        launcherPos = transform.position;
        // A point more than 1 unit below the launcher cancels the drag instead of aiming; a y
        // between -1 and 0.5 is raised to 0.5, so the direction always rises.
        velocity = v - launcherPos;
        //判定返回台面
        if (velocity.y < -1f)
        {
            GameMain.GetInstance().CancelDesktopDrage(false);
            return;
        }

        if (velocity.y < 0.5f)
        {
            velocity.y = 0.5f;
        }

        ray2d.origin = transform.position;
        // Measures the aim line along the new direction, the one the rotation below gives the pointer.
        ray2d.direction = velocity;
        info = Physics2D.Raycast(ray2d.origin, ray2d.direction, 2000f, LayerMask.GetMask("BallAndWall"));
        
        ///設置射線長度
        sightLien.SetLength(transform.InverseTransformPoint(info.point).magnitude);
        ///設置射線角度
        pointer.transform.rotation = sightLien.SetRot(-Mathf.Atan2(velocity.x, velocity.y) * Mathf.Rad2Deg);
    }

	public void ShowLien()
	{
        if(sightLien.gameObject.activeSelf)
        {
            return;
        }
        sightLien.gameObject.SetActive(true);
    }

	public void HideLien()
	{
		if (! sightLien.gameObject.activeSelf)
		{
			return;
		}
		sightLien.gameObject.SetActive(false);
	}



}
