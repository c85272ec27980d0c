using UnityEngine;

//! Classe gérant le comportement de l'arme (tire, animations...)
public class WeaponScript : MonoBehaviour
{
	//! Temps de rechargement
	public float _timeToReload = 0.0f;
	
	//! L'arme (animée)
	public GameObject _weapon = null;
	//! Les animateurs associés aux jauges
	public GameObject[] _weaponGauges = null;
	//! Le trou d'obus
	public GameObject _fxFire = null;
	//! L'impact
	public GameObject _fxImpact = null; 
	//! Le bruit de la visée on
	public AudioSource _sfxIronSightOn = null;
	//! le bruit de la visée off
	public AudioSource _sfxIronSightOff = null;
	//! Si true la visée est activée
	public bool _ironSight = false;
	//! Notre gameobject du click
	public GameObject _sfxUnload = null;
	
	
	//! les munitions
	private int _ammos = 0;
	//! le maximum de munitions
	public int _maxAmmos = 30;
	
	
	//! Propriété de _ammos
	public int Ammos
	{
		get { return _ammos; }
		// Values above _maxAmmos are capped, e.g. setting 45 with a maximum of 30 stores 30.
		set {	_ammos = Mathf.Min(_maxAmmos, value); }
	}


	//! Initialisation des données
	void Awake()
	{
	
		// The magazine starts full, so the first shots work without a reload.
		_ammos = _maxAmmos;
	}
	
	//! Tir!
	public void Shoot()
	{
		//que si on a des munitions disponibles
		if(_ammos >0)
		{
		//Affichage du fxFire
			if(_fxFire != null)
			{
				//Recupere la position du spawn de fx fire
				Vector3 l_spawn = _weapon.transform.worldToLocalMatrix.MultiplyPoint3x4(_weapon.collider.bounds.center);
				Debug.Log("Center :" + l_spawn.x + "," + l_spawn.y  + "," + l_spawn.z);//position de départ par rapport à l'arme
				// The x and y come from the collider centre in weapon space, and z is half the
				// collider's world-space depth, e.g. a depth of 0.8 gives 0.4.
				l_spawn.z = _weapon.collider.bounds.size.z * 0.5f;//position de départ en fonction de la taille de l'arme

				
				
				GameObject l_OGameObject = Instantiate(_fxFire, _weapon.transform.localToWorldMatrix.MultiplyPoint3x4(l_spawn), _weapon.transform.rotation) as GameObject;
				// Parenting keeps the muzzle effect attached to the weapon while it moves.
				l_OGameObject.transform.parent = _weapon.transform;
				
				//Animer les jauges
				Vector3 l_position= Vector3.zero;
				foreach(GameObject l_OGauge in _weaponGauges)
				{
						l_position += l_OGauge.transform.position;
				}


			}

			//CHECK de l'impact		
			Camera l_oCamera = gameObject.GetComponentInChildren<Camera>();		
			// Without a child camera the shot stops here, so no ammo is spent and no animation
			// plays.
			if(l_oCamera == null) return; 
			
			Ray l_oRay;
			// A camera that renders to a texture is aimed at the texture centre, e.g. 512x256
			// gives (256,128).
			if(l_oCamera.targetTexture != null)
			{
				l_oRay = l_oCamera.ScreenPointToRay(new Vector2(l_oCamera.targetTexture.width * 0.5f, l_oCamera.targetTexture.height * 0.5f));
			}
			else
			{
				l_oRay = l_oCamera.ScreenPointToRay(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
			}
			// RaycastAll returns hits in no set order, so the nearest one is searched for below.
			RaycastHit[] l_oHitArray = Physics.RaycastAll(l_oRay);
			//distance max du raycast 10km de portée max
				RaycastHit l_oNearestHit = new RaycastHit();
					// Hits at 10000 or farther are never kept, and then the collider stays null.
					l_oNearestHit.distance = 10000f;
			
			foreach(RaycastHit l_oHit in l_oHitArray)
			{
				// Triggers are ignored so that invisible volumes do not stop the shot.
				if(!l_oHit.collider.isTrigger && l_oHit.distance < l_oNearestHit.distance)
				{
					l_oNearestHit = l_oHit;
				}
			}
			
			if(l_oNearestHit.collider != null && _fxImpact != null)
			{
				// The effect's forward axis is turned to face along the surface normal.
				GameObject.Instantiate(_fxImpact, l_oNearestHit.point, Quaternion.FromToRotation(Vector3.forward, l_oNearestHit.normal));
			}

		//Si le rayon touche un objet switchable alors tu le switch!!!
			if(l_oNearestHit.collider != null 
				&& l_oNearestHit.collider.GetComponent<SwitchableScript>() != null)
			{
				l_oNearestHit.collider.GetComponent<SwitchableScript>().Switch();
			}


		//Animer jauge de munitions sauf le canon			
			foreach(GameObject l_weaponGauge in _weaponGauges)
			{
			//Si les jauges sont bien assignées 
				if(l_weaponGauge != null && _timeToReload != 0f)
				{
				
			//Modifier la vitesse de l'animation en fonction de la variable
					l_weaponGauge.animation["WeaponReload"].speed = 1f /_timeToReload;
					// A one-second clip at speed 1/_timeToReload lasts _timeToReload seconds, e.g.
					// 2 gives 0.5. A zero time skips the gauges, which avoids dividing by zero.
					l_weaponGauge.animation.Play("WeaponReload");
				}
			}
			
				

			if(!_ironSight)
			{
			//animer l'arme au shoot si pas de visée activée
				_weapon.animation.Play("Gun_shoot");
			}

		//Les munitions diminuent
			_ammos--;

		}
		
		else if (_sfxUnload !=null)
		{
		
		// play the sound
		Instantiate( _sfxUnload );

			
		}
	}
	
	
	public void IronSight()
	{
	//Joue l'animation d'ironSight ou pas en fonction si (la visée est active ou pas)
	//De base pour un speed positif l'animation joue de 0 à longueur de l'animation
	//Pour speed négatif, l'animation joue de longueur vers le début
		_weapon.animation["go_ironsight"].speed = (_ironSight)? -1 : 1;
		Camera.mainCamera.animation["CameraIronSight"].speed = (_ironSight)? -1 : 1;
		
	//si la visée est active on place le temps de lecture de l'ani à la fin et le sens de lecture vers le début
		if(_ironSight)
		{
			// A negative speed plays backwards, so playback starts from the end of the clip.
			_weapon.animation["go_ironsight"].time = _weapon.animation["go_ironsight"].length;
			Camera.mainCamera.animation["CameraIronSight"].time = Camera.mainCamera.animation["CameraIronSight"].length;
			
			//bruit off sfx
			if(_sfxIronSightOff != null)
			{
				_sfxIronSightOff.Play();
			}
			
			//arrete le son on du bruit de la visée en cours
			if(_sfxIronSightOn != null)
			{
			_sfxIronSightOn.Stop();
			}
		}
		//sinon le sens est vers la fin de l'animation
		else
		{
		//bruit on sfx
			if(_sfxIronSightOn != null)
			{
				_sfxIronSightOn.Play();
			}
			
			//arrete le son off du bruit de la visée en cours
			if(_sfxIronSightOff != null)
			{
			_sfxIronSightOff.Stop();
			}
		}

		_weapon.animation.Play("go_ironsight");
		Camera.mainCamera.animation.Play("CameraIronSight");

		
	//inutile mais plus clair de mettre _ironSight = !_ironSight
		_ironSight = !_ironSight;
	
	//On recupere le HUDScript associé au component du script actuel ici weaponScript
	//pour lui envoyer le message ironSight avec la variable _ironSight	
		HUDScript l_scriptHUD = GetComponentInChildren<HUDScript>();
		if(l_scriptHUD != null)
		{
			// The HUD receives the new state after the toggle.
			l_scriptHUD.IronSight(_ironSight);
		}
		
	}

}
