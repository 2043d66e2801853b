/*
 * Moves objects along short curved paths and finds the game-screen UI elements they fly toward.
 * FlyToPoint builds a three-point path from one object's position to another's and starts a
 * DOTween path tween on the flying object. The GetItemOnGameUI overloads look up the "GameUI"
 * window through UIMainController and return one of its elements. AddOffset shifts a vector along
 * a single axis.
 */
using DG.Tweening;
using UnityEngine;

public static class GameObjectExtensions
{
    public const float DURATION = 1f;
    
    public static Tween FlyToPoint(
        this GameObject flyObject,
        GameObject from,
        GameObject to,
        float duration = 1f, 
        PathType pathType = PathType.CatmullRom,
        PathMode pathMode = PathMode.Full3D)
    {
        Vector3[] path = new Vector3[3];
        
        path[0] = from.transform.position;
        path[2] = to.transform.position;

        // yDifference is 1 only when the start is higher than the end; it lifts the middle point.
        // For y0=4 and y2=2 the middle y is 6*(1+0.425)=8.55, while for y0=2 and y2=4 it is
        // 6*0.425=2.55.
        int yDifference = (path[0].y > path[2].y) ? 1 : 0;

        // Mathf.Sin takes radians, so Sin(45) is about 0.851 and the factor is about 0.425: the
        // sum of both x values is scaled, not averaged (x0=0 and x2=10 give 4.25).
        float x = (path[0].x + path[2].x) * Mathf.Sin(45) / 2;
        float y = (path[0].y + path[2].y) * (yDifference + Mathf.Sin(45) / 2);
        // The middle point takes the destination's depth.
        float z = path[2].z;

        path[1] = new Vector3(x, y, z);

        // The arguments after pathMode are a path resolution of 10 and no gizmo color; the tween
        // starts on the flying object's transform and is returned so callers can chain delays or
        // add it to sequences.
        return flyObject.transform.DOPath(path, duration, pathType, pathMode, 10, null);
    }

    public static GameObject GetItemOnGameUI(SoftCurrencyType currencyType)
    {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        return gameUI.currencyController.GetCurrencyItem(currencyType).GetIcon().gameObject;
    }

    public static GameObject GetItemOnGameUI()
    {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        return gameUI.notificationsPanel.mailsNotificationElement.gameObject;
    }

    /// <summary>
    /// The booster type is not read; every call returns the level text element.
    /// </summary>
    public static GameObject GetItemOnGameUI(BoosterType boosterType)
    {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        return gameUI.levelMatch3TextElement.gameObject;
    }

    public static Vector3 AddOffset(this Vector3 startPosition, AxisConstraint axis, float offset)
    {
        // Any axis value other than X, Y or Z returns the vector unchanged.
        switch (axis)
        {
            case AxisConstraint.X:
                startPosition = new Vector3(startPosition.x + offset, startPosition.y, startPosition.z);
                break;
            case AxisConstraint.Y:
                startPosition = new Vector3(startPosition.x, startPosition.y + offset, startPosition.z);
                break;
            case AxisConstraint.Z:
                startPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z + offset);
                break;
        }

        return startPosition;
    }
}
