/*
 * Spins this object about its vertical axis and briefly holds any colliding ball before flinging
 * it outward. Each capture adds points and stores the ball in a list. The ball's name records its
 * state and timestamp, and Update reads that name back each frame. Held balls are thrown out with
 * an impulse after a delay. Released balls get their old name back and their slot is nulled. The
 * looping sound plays while any slot is still filled.
 */
using Boo.Lang.Runtime;

[UnityEngine.AddComponentMenu("Elements/Specific/WhirlwindControl")]
[System.Serializable]
public class WhirlwindControl : UnityEngine.MonoBehaviour
{
	private float rotSpeed;
	private UnityEngine.Transform myTransform;
	private float expellingForce;
	private UnityEngine.Rigidbody theBall;
	private UnityScript.Lang.Array balls;
	private int i;
	private string[] ballName;
	private int state;
	private UnityEngine.Rigidbody myRigidBody;
	private float timer;
	private float offsetTime;
	private float timeLimit;
	private UnityEngine.Vector3 normalPoint;
	private bool isToClear;
	private bool hasBall;
	private UnityEngine.AudioSource myAudio;
	private long myScore;
	private int j;
	
	public WhirlwindControl()
	{
		// Spin of 15 degrees per second, ejection impulse of 90, 8 seconds held, and 250 points
		// per capture.
		this.rotSpeed = 15F;
		this.expellingForce = 90;
		this.timeLimit = 8;
		this.myScore = 250L;
	}
	
	public virtual void Start()
	{
		this.myAudio = this.GetComponent<UnityEngine.AudioSource>();
		this.myTransform = this.transform;
		this.balls = new UnityScript.Lang.Array();
	}
	
	public virtual void Update()
	{
		// Outside play the list is dropped without releasing or renaming any held balls.
		if (!GUISettingss.isPlayStarted){
			this.balls.Clear();
			return;
		}
		// Yaw grows by rotSpeed times deltaTime, for example 15 times 0.02 seconds gives 0.3
		// degrees this frame.
		float newAngle = this.myTransform.rotation.eulerAngles.y + UnityEngine.Time.deltaTime * this.rotSpeed;
		UnityEngine.Quaternion newRot = this.myTransform.rotation;
		UnityEngine.Vector3 newAngles = newRot.eulerAngles;
		newAngles.y = newAngle;
		newRot.eulerAngles = newAngles;
		this.myTransform.rotation = newRot;
		this.i = 0;
		for (; this.i < this.balls.length; this.i++){
			// Nulled slots are skipped.
			if (!Boo.Lang.Runtime.RuntimeServices.ToBool(this.balls[this.i])){
				continue;
			}
			this.ballName = (this.balls[this.i] as UnityEngine.Rigidbody).name.Split(new char[]{
				'-'
			});
			// The name reads state-timestamp-originalName, where state 1 means held and 2 means
			// just released.
			this.state = UnityScript.Lang.UnityBuiltins.parseInt(this.ballName[0]);
			if (this.state == 1){
				this.timer = UnityEngine.Time.time - UnityScript.Lang.UnityBuiltins.parseFloat(this.ballName[1]);
				// The ball is ejected once elapsed seconds modulo 60 exceed timeLimit; captured at
				// 10.0 and checked at 18.5 gives 8.5, which is over 8.
				if (!(this.timer % 60 <= this.timeLimit)){
					if ((this.balls[this.i] as UnityEngine.Rigidbody).isKinematic){
						// The outward direction from the centre, flattened so the push is purely
						// horizontal.
						this.normalPoint = (this.balls[this.i] as UnityEngine.Rigidbody).transform.position - this.myTransform.position;
						this.normalPoint.y = 0;
						(this.balls[this.i] as UnityEngine.Rigidbody).transform.parent = null;
						UnityEngine.Vector3 ballPos = (this.balls[this.i] as UnityEngine.Rigidbody).transform.position;
						// The ball is placed at a fixed height before physics resumes.
						ballPos.y = 0.52F;
						(this.balls[this.i] as UnityEngine.Rigidbody).transform.position = ballPos;
						(this.balls[this.i] as UnityEngine.Rigidbody).isKinematic = false;
						(this.balls[this.i] as UnityEngine.Rigidbody).AddForce(this.normalPoint.normalized * this.expellingForce, UnityEngine.ForceMode.Impulse);
						this.offsetTime = UnityEngine.Time.time;
						(this.balls[this.i] as UnityEngine.Rigidbody).name = "2-" + this.offsetTime.ToString() + "-" + this.ballName[2];
					}
				}
			} else{
				if (this.state == 2){
					this.timer = UnityEngine.Time.time - UnityScript.Lang.UnityBuiltins.parseFloat(this.ballName[1]);
					// After half a second the original name returns and the slot is nulled, but
					// the array keeps its length.
					if (!(this.timer % 60 <= 0.5F)){
						(this.balls[this.i] as UnityEngine.Rigidbody).name = this.ballName[2];
						this.balls[this.i] = null;
					}
				}
			}
		}
		// The list is cleared and the sound stopped only when every slot is null.
		this.isToClear = true;
		this.i = 0;
		for (; this.i < this.balls.length; this.i++){
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.balls[this.i],null)){
				this.isToClear = false;
			}
		}
		if (this.isToClear){
			this.balls.Clear();
			this.myAudio.Stop();
		}
		else{
			if (!this.myAudio.isPlaying){
				this.myAudio.volume = GUISettingss.volumeFX;
				this.myAudio.Play();
			}
		}
	}
	
	public virtual void OnCollisionEnter(UnityEngine.Collision collisionInfo)
	{
		if (collisionInfo.gameObject.name.Contains("Ball")){
			this.theBall = collisionInfo.rigidbody;
			this.hasBall = false;
			this.i = 0;
			for (; this.i < this.balls.length; this.i++){
				// Instance IDs stop a ball already listed, held or just released, from being
				// captured twice.
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(this.balls[this.i]) && this.theBall.GetInstanceID() == (this.balls[this.i] as UnityEngine.Rigidbody).GetInstanceID()){
					this.hasBall = true;
					break;
				}
			}
			if (!this.hasBall){
				// Once kinematic and parented, the ball is carried round by the rotation set in
				// Update.
				this.theBall.isKinematic = true;
				this.theBall.transform.parent = this.myTransform;
				this.offsetTime = UnityEngine.Time.time;
				GUIGame.currentScore = GUIGame.currentScore + this.myScore;
				this.theBall.name = "1-" + this.offsetTime.ToString() + "-" + this.theBall.name;
				this.balls.Add(this.theBall);
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
