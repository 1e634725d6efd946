// Stand-in for the studio SDK's unit base class (plain headless replacement).
using UnityEngine;

public class BaseSUUnit : MonoBehaviour
{
    public virtual void Init() { }
}
