/*
 * Builds and redraws one player's reflecting laser as a chain of up to ten segments, each with a
 * LineRenderer, a player-detector trigger and a looping sound. CastRay raycasts from a point; on a
 * new non-wall hit, CheckHit closes the segment, reflects the direction and disables the hit
 * collider, and AddReflection advances ID, creates or reuses the next segment and calls CastRay
 * again. When the chain ends, CastRay places the end particle, hides unused segments, re-enables
 * touched colliders and turns off unused particles. The constructor makes the first cast, and
 * RecastRay clears per-cast state before each later one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserBeam
{
    /// <summary>
    /// Index i in these arrays is segment i; the size 10 matches the reflection budget, which keeps
    /// ID at 9 or below.
    /// </summary>
    public GameObject[] LaserObj = new GameObject[10];
    public GameObject[] PlayerKiller = new GameObject[10];
    public BoxCollider2D[] PlayerKillerCollider = new BoxCollider2D[10];
    LineRenderer[] Laser = new LineRenderer[10];
    /// <summary>
    /// Start and end point of each segment for the current cast, read by UpdateLineRenderer.
    /// </summary>
    List<List<Vector2>> LaserPoints = new List<List<Vector2>>();
    List<GameObject> MirrorsAlreadyTouched = new List<GameObject>();
    List<BoxCollider2D> TouchedCollidersToReenable = new List<BoxCollider2D>();

    /// <summary>
    /// Particle indices used below: 0 is the start effect, 1 to MiddleParticleEffect.Count are the
    /// reflection effects, and Count + 1 is the end effect.
    /// </summary>
    List<GameObject> MiddleParticleEffect = new List<GameObject>();
    
    GameObject ParticleCon;
    Vector3 StartParticleOffset = new Vector3(1.1625f, 1.1625f, 0);

    /// <summary>
    /// Segment being built, and also the particle index placed at its start.
    /// </summary>
    int ID;
    int maxReflections = 10;

    GameObject ParentObject; 
    GameObject LaserCon;

    ShootLaser shootLaser;

    Material CurrentMaterial;
    float CurrentWidth;
    Color CurrentColor;


    /// <summary>
    /// Particle indices touched by the current cast; DisableUnusedParticles turns the rest off.
    /// </summary>
    List<int> ParticlesUsed = new List<int>();


    GameObject StartParticleEffect;
    GameObject EndParticleEffect;
    public LaserBeam(Vector2 pos, Vector2 dir, Material material, float Width, Color color, GameObject ParentObject, ShootLaser shootLaser, GameObject LaserCon, bool IsSecondLaser)
    {
        ParticleCon = ParticleController.Instance.gameObject;
        this.LaserCon = LaserCon;
        this.ParentObject = ParentObject;
        this.shootLaser = shootLaser;
        CurrentMaterial = material;
        CurrentWidth = Width;
        CurrentColor = color;
        LaserPoints = new List<List<Vector2>>();

        for (int i = 0; i < 10; i++)
        {

            LaserPoints.Add(new List<Vector2>());
        }
        LaserObj[0] = new GameObject("Laser Beam");
        LaserObj[0].transform.SetParent(this.shootLaser.transform);

        Laser[0] = LaserObj[0].AddComponent<LineRenderer>();
        Laser[0].material = CurrentMaterial;
        Laser[0].startWidth = Laser[0].endWidth = CurrentWidth;
        Laser[0].startColor = Laser[0].endColor = CurrentColor;

        LaserObj[0].AddComponent<Animator>().runtimeAnimatorController = Resources.Load("Animations/LaserBeam") as RuntimeAnimatorController;

        PlayerKiller[0] = Object.Instantiate(Resources.Load("Prefabs/PlayerDetector") as GameObject, LaserCon.transform).transform.GetChild(0).gameObject;
        PlayerKillerCollider[0] = PlayerKiller[0].GetComponent<BoxCollider2D>();

     
        AdditionalPlayerChecker APC = PlayerKiller[0].GetComponent<AdditionalPlayerChecker>();
        APC.ParentObject = ParentObject;
        APC.PlayerColor = CurrentColor;
     
        AudioSource audioSource = PlayerKiller[0].transform.parent.gameObject.AddComponent<AudioSource>();
        audioSource.outputAudioMixerGroup = AudioController.Instance.SFXGroup;
        audioSource.clip = AudioController.Instance.LoopSounds[0];
        audioSource.playOnAwake = false;
        audioSource.loop = true;
        audioSource.Play();
        PlayerKiller[0].AddComponent<LoopSoundPlayer>().LaserSound = audioSource;



        // Only a second laser shifts its start particle, by the offset scaled per axis by dir; for
        // example dir (1, 0) gives (1.1625, 0, 0).
        if (!IsSecondLaser)
        {
            StartParticleOffset = Vector3.zero;
        }
        else
        {
           
      
            StartParticleOffset = new Vector2(StartParticleOffset.x * dir.x, StartParticleOffset.y * dir.y);
        }

        // The start particle is placed at the owner's position plus that offset, not at pos.
        AddParticleGameObject(0, ParentObject.transform.position);

 
        CastRay(pos, dir);
    }

    public void RecastRay(Vector2 pos, Vector2 dir)
    {

        ParticlesUsed.Clear();
        TouchedCollidersToReenable.Clear();
        MirrorsAlreadyTouched.Clear();
        // Points are cleared but segment objects are kept, so AddReflection reuses them.
        for (int j = 0; j < 10; j++)
        {
            LaserPoints[j].Clear();
        }
        maxReflections = 10;
        ID = 0;

        CastRay(pos, dir);

    }

    void CastRay(Vector2 pos, Vector2 dir)
    {
        // The budget drops on every call: from 10, the calls at IDs 0 to 8 see 9 to 1 and may
        // reflect, and the call at ID 9 sees 0 and ends the beam.
        maxReflections--;
        if (maxReflections < 0)
        {
            return;
        }

        // Re-enables the collider hit two segments back, so only the mirror the ray just left
        // stays disabled; a repeat hit on an older mirror still ends the beam through
        // MirrorsAlreadyTouched.
        if (TouchedCollidersToReenable.Count >= 2)
        {

            TouchedCollidersToReenable[ID - 2].enabled = true;
        }

        SetParticleActive(ID, true);
        ParticlesUsed.Add(ID);

        LaserPoints[ID].Add(pos);

        Ray ray = new Ray(pos, dir);

        // Layer mask 1 limits the cast to the Default layer, over 30 units.
        RaycastHit2D hitInfo = Physics2D.Raycast(pos, dir, 30, 1);

        // A new non-wall hit reflects while a reflection is left; anything else ends the beam.
        if (hitInfo && maxReflections > 0 && !MirrorsAlreadyTouched.Contains(hitInfo.collider.gameObject) && !hitInfo.collider.CompareTag("Wall"))
        {
          
            CheckHit(hitInfo, dir, hitInfo.point);
        }
        else
        {

            Vector2 endPos = hitInfo.point;



            // A missed ray reports a zero point, so the end is moved to 30 units along the ray.
            if (!hitInfo)
            {
                


                endPos = ray.GetPoint(30);

            }

            LaserPoints[ID].Add(endPos);

            // The end particle always takes the index after the last middle effect.
            int j = MiddleParticleEffect.Count + 1;

            // The first cast creates the end effect; later casts move and rotate it.
            if (EndParticleEffect == null)
            {
                AddParticleGameObject(2, endPos);
            }
            else
            {
                MoveParticleGameObject(j, endPos, dir);
            }

            SetParticleActive(j, true);

            ParticlesUsed.Add(j);


            UpdateLineRenderer();

            // Segments past the last one used in this cast are hidden along with their detectors,
            // not destroyed.
            for (int i = ID + 1; i < LaserObj.Length; i++)
            {
                GameObject o = LaserObj[i];
                if (o != null)
                {
                    o.SetActive(false);
                    PlayerKiller[i].SetActive(false);
                }

            }

            // All touched mirrors are re-enabled so the next RecastRay can hit them again.
            for (int j2 = 0; j2 < TouchedCollidersToReenable.Count; j2++)
            {
                TouchedCollidersToReenable[j2].enabled = true;
            }

            DisableUnusedParticles();
        }
    }
    void CheckHit(RaycastHit2D hitInfo, Vector2 direction, Vector2 pos)
    {

        // The segment ends half a beam width past the hit point, overlapping the next segment,
        // which starts exactly at the hit point.
        LaserPoints[ID].Add(pos + direction.normalized * CurrentWidth / 2);

        UpdateLineRenderer();

        Vector2 newDir = Vector2.Reflect(direction, hitInfo.normal);

        BoxCollider2D collider = hitInfo.collider as BoxCollider2D;


        // The hit collider is disabled so the reflected ray, which starts on its surface, does not
        // hit it again at once.
        if (!TouchedCollidersToReenable.Contains(collider))
        {
            collider.enabled = false;
            TouchedCollidersToReenable.Add(collider);
            MirrorsAlreadyTouched.Add(collider.gameObject);
            AddReflection(pos, newDir);
        }
        else
        {
            // A collider that is already listed gets no new segment; every touched collider is
            // re-enabled.
            for (int j = 0; j < TouchedCollidersToReenable.Count; j++)
            {
                TouchedCollidersToReenable[j].enabled = true;
            }
        }
    }
    void AddReflection(Vector2 pos, Vector2 dir)
    {
        ID++;

        // The first time this index is reached, its objects are built the same way the constructor
        // builds segment 0, with its own loop clip LoopSounds[ID].
        if (!LaserObj[ID])
        {

            LaserObj[ID] = new GameObject("Laser Beam");
            LaserObj[ID].transform.SetParent(shootLaser.transform);


            Laser[ID] = LaserObj[ID].AddComponent<LineRenderer>();
            Laser[ID].material = CurrentMaterial;
            Laser[ID].startWidth = Laser[ID].endWidth = CurrentWidth;
            Laser[ID].startColor = Laser[ID].endColor = CurrentColor;

            LaserObj[ID].AddComponent<Animator>().runtimeAnimatorController = Resources.Load("Animations/LaserBeam") as RuntimeAnimatorController;

            PlayerKiller[ID] = Object.Instantiate(Resources.Load("Prefabs/PlayerDetector") as GameObject, LaserCon.transform).transform.GetChild(0).gameObject;
            PlayerKillerCollider[ID] = PlayerKiller[ID].GetComponent<BoxCollider2D>();

            AdditionalPlayerChecker APC = PlayerKiller[ID].GetComponent<AdditionalPlayerChecker>();
            APC.ParentObject = ParentObject;
            APC.PlayerColor = CurrentColor;

            AudioSource audioSource = PlayerKiller[ID].transform.parent.gameObject.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = AudioController.Instance.SFXGroup;
            audioSource.clip = AudioController.Instance.LoopSounds[ID];
            audioSource.playOnAwake = false;
            audioSource.loop = true;
            audioSource.Play();
            PlayerKiller[ID].AddComponent<LoopSoundPlayer>().LaserSound = audioSource;


            AddParticleGameObject(1, pos);
        }
        else
        {

            // Otherwise the segment is reused: its middle particle moves, and if the last cast hid
            // it, it is shown again with an empty line.
            MoveParticleGameObject(ID, pos, dir);

            if (!LaserObj[ID].activeSelf)
            {
                LaserObj[ID].SetActive(true);
                PlayerKiller[ID].SetActive(true);
                Laser[ID].positionCount = 0;
            }
        }

        // Angle from dir, for example (1, 0) gives 0 + 180 = 180 and (-1, 0) gives 0 + 180 + 180 =
        // 360.
        float ang = Mathf.Atan(dir.y / dir.x) * Mathf.Rad2Deg + 180;

        if (dir.x < 0)
        {
            ang += 180;
        }

        PlayerKiller[ID].transform.eulerAngles = Vector3.forward * ang;


        CastRay(pos, dir);
    }

    void UpdateLineRenderer()
    {
        // Expects exactly two points for segment ID: the start from CastRay and the end from
        // CheckHit or the end branch.
        Vector2 Dist = LaserPoints[ID][1] - LaserPoints[ID][0];



        // Detector size, for example a 4-unit segment gives (8, 1), plus (1, 0) after the first
        // segment, halved to (4.5, 0.5); segment 0 gets (4, 0.5).
        Vector2 BoxSize = new Vector2(Dist.magnitude * 2, 1);

        if (ID != 0)
        {
            BoxSize += Vector2.right;
        }

        PlayerKillerCollider[ID].size = BoxSize / 2;

        // The detector is centred on the segment and turned 90 degrees when the segment runs more
        // vertically than horizontally.
        Vector2 Position = Vector2.Lerp(LaserPoints[ID][0], LaserPoints[ID][1], 0.5f);

        PlayerKiller[ID].transform.parent.position = Position;

        PlayerKiller[ID].transform.eulerAngles = Vector3.forward * (Mathf.Abs(Dist.y) > Mathf.Abs(Dist.x) ? 90 : 0);


        Laser[ID].positionCount = 2;
        // Both points are drawn one unit further along z.
        Laser[ID].SetPosition(0, (Vector3)LaserPoints[ID][0] + Vector3.forward);
        Laser[ID].SetPosition(1, (Vector3)LaserPoints[ID][1] + Vector3.forward);


    }



    void AddParticleGameObject(int type, Vector3 Pos)
    {

        // Type 0 is the start effect, offset and parented to the owner; types 1 and 2 are the
        // reflection and end effects, parented under the ParticleController object.
        if (type == 0)
        {
            Pos += StartParticleOffset;
        }
        Transform transform = ParentObject.transform;
        if (type != 0)
        {
            transform = ParticleCon.transform;
        }

        GameObject o = Object.Instantiate(ParticleController.Instance.LaserParticles[type], transform);

        o.transform.position = Pos;

        if (type == 0)
        {
            StartParticleEffect = o;
        }
        else if (type == 1)
        {
            MiddleParticleEffect.Add(o);
        }
        else
        {
            EndParticleEffect = o;
        }

        // Each effect is tinted with the laser colour.
        ParticleSystem.MainModule main = o.GetComponent<ParticleSystem>().main;
        main.startColor = CurrentColor;
    }
    void MoveParticleGameObject(int ID, Vector3 Pos, Vector2 dir)
    {

        // ID here follows the particle index space, not the segment arrays.
        if (ID == 0)
        {
            StartParticleEffect.transform.position = Pos;
        }
        else if (ID < MiddleParticleEffect.Count + 1)
        {
           MiddleParticleEffect[ID-1].transform.position = Pos;
        }
        else
        {

            EndParticleEffect.transform.position = Pos;

            // The end effect is turned by its angle from left minus 33.75, so dir (-1, 0) gives
            // -33.75 degrees.
            float ang = Vector2.SignedAngle(Vector2.left, dir) - 33.75f;

            EndParticleEffect.transform.eulerAngles = Vector3.forward * ang;
        }


    }
    void SetParticleActive(int ID, bool enable)//Enable and Disable both default Particle GameObjects
    {
        if (ID == 0)
        {
            StartParticleEffect.SetActive(enable);

        }
        else if (ID < MiddleParticleEffect.Count + 1)
        {
            
            MiddleParticleEffect[ID -1].SetActive(enable);

        }
        else
        {
            EndParticleEffect.SetActive(enable);
        }


    }

    /// <summary>
    /// Null checks skip effects that were never created.
    /// </summary>
    public void DisableAllParticles()
    {
        if (StartParticleEffect != null)
        {
            StartParticleEffect.SetActive(false);
        }
       
        for (int i = 0; i < MiddleParticleEffect.Count; i++)
        {
            MiddleParticleEffect[i].SetActive(false);
        }

        if (EndParticleEffect != null)
        {
            
            EndParticleEffect.SetActive(false);
        }


       
    }

    void DisableUnusedParticles()
    {
        // The end index is outside this loop; the end branch of CastRay always marks it used
        // before calling here.
        for (int i = 0; i < MiddleParticleEffect.Count + 1; i++)
        {
            if (!ParticlesUsed.Contains(i))
            {
                SetParticleActive(i, false);
            }
        }
    }

}
