using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    // Size of the move input, 1 while a movement key is held and 0 with none.
    public float Dmag;
    // Direction to face and move in: W/S along z, D/A along x.
    public Vector3 Dvec;
    // True while left shift is held.
    public bool run;

    // Update is called once per frame
    void Update()
    {
        float Dup = (Input.GetKey(KeyCode.W) ? 1.0f : 0) - (Input.GetKey(KeyCode.S) ? 1.0f : 0);
        float Dright = (Input.GetKey(KeyCode.D) ? 1.0f : 0) - (Input.GetKey(KeyCode.A) ? 1.0f : 0);
        Dvec = new Vector3(Dright, 0, Dup).normalized;
        Dmag = Dvec.magnitude;
        run = Input.GetKey(KeyCode.LeftShift);
    }
}
