using UnityEngine;

public class AnimatorController : MonoBehaviour
{
    public GameObject model;
    public Animator anim;
    [SerializeField]
    private Rigidbody rigid;
    private PlayerInput pi;
    private float forward;
    private float speed = 2.0f;
    private float triggerAup;
    private Vector3 planvec;


    private Vector3 speedVec;
    private void Awake()
    {
        anim = model.GetComponent<Animator>();
        rigid = GetComponent<Rigidbody>();
        pi = GetComponent<PlayerInput>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per physics frame
    void FixedUpdate()
    {

    }
    //Update is called once per frame
    private void Update()
    {
        // Each frame "forward" eases 30% of the way toward 2 when running or 1 otherwise, then is
        // scaled by pi.Dmag, so it drops to 0 at once when Dmag is 0.
        anim.SetFloat("forward", pi.Dmag * Mathf.Lerp(anim.GetFloat("forward"), (pi.run ? 2.0f : 1.0f), 0.3f));

        Vector3 tv = Vector3.Slerp(model.transform.forward, pi.Dvec, 0.1f);
        model.transform.forward = tv;
        //位置移动
        planvec = pi.Dmag * model.transform.forward * speed * (pi.run ? 2.0f : 1.0f);
        // Keeps the rigidbody's own vertical velocity so gravity and falls are not overwritten by
        // the planar move.
        rigid.velocity = new Vector3(planvec.x, rigid.velocity.y, planvec.z);
    }
}
