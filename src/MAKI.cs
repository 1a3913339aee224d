/*
 * Builds a grid dungeon from a level texture and runs the first-person play loop on it. AWE resets
 * state and starts a fixed chain in which each step calls the next: MAK_GRID reads pixels into the
 * parallel POS and LEVEL_COLORS arrays, later steps place floors, walls, player, textures (after a
 * one-frame yield), pickups, nav mesh, statues and enemy markers, and MAK_ENEMY sets READY last.
 * Update handles input, stats, culling, movement, casting and enemy spawns only while READY and
 * CONTROL are true. PASS and RESETAR destroy the level, clear READY and, after a one-second wait,
 * call AWE for the next map or the same one.
 */
using STA;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.AI;

public class MAKI : STATUS
{
    /// <summary>
    /// Level maps with one pixel per grid cell; GetPixel needs them imported as readable, and
    /// INDEX_LEVEL picks which one is built.
    /// </summary>
    public Texture2D[] LEVEL;
    /// <summary>
    /// Parallel to POS: entry i is the colour of cell i, and every build step chooses what to place
    /// by exact equality against fixed colours, so map pixels must match those values exactly.
    /// </summary>
    public Color[] LEVEL_COLORS;
    public Vector3[] POS;
    public Texture2D[] WALL_TEXTURE;
    public Texture2D[] GROUND_TEXTURE;

    public GameObject[] ENEMYS;
    /// <summary>
    /// Prefab slots: MAK_OBJ places 0 for blue, 1 for (0,100,255), 2 for the four yellow shades and
    /// 3 for (100,100,100) pixels; NSTAT places 4 for white.
    /// </summary>
    public GameObject[] OBJ;

    public GameObject SPEEDLINE;

    public AudioSource SOM;
    /// <summary>
    /// Clip 0 is the footstep Update plays while moving and clip 1 the cast sound; WALK plays
    /// whichever index it is given.
    /// </summary>
    public AudioClip[] SONS;

    public Animator HAND;
    /// <summary>
    /// Running write position into POS and LEVEL_COLORS; MAK_GRID only increments it, so it must be
    /// reset before each build.
    /// </summary>
    public int INDEX;
    /// <summary>
    /// WA advances this modulo LEVEL.Length; RES leaves it unchanged.
    /// </summary>
    public int INDEX_LEVEL;

    public Material MAT;
    public Material MAT2;
    public Material MAT3;

    /// <summary>
    /// Layers that the nav-mesh bake in SURFACE collects from.
    /// </summary>
    public LayerMask LAYER;

    /// <summary>
    /// Projectile prefab cloned per cast; Update gives it velocity 2 along AIN's forward and
    /// destroys it after 3 s, about 6 units of travel.
    /// </summary>
    public Rigidbody MAGIC;
    /// <summary>
    /// Set every ready frame to 3 when L1 is true and to 1.5 otherwise; it scales walk velocity,
    /// the camera animator speed and the audio pitch.
    /// </summary>
    public float SPEED;

    public Text HUD;
    public Image HIT;

    /// <summary>
    /// Counters for the four key indices that MAK_OBJ assigns (0 to 3), shown in the HUD and zeroed
    /// by AWE.
    /// </summary>
    public int[] KEYS;

    /// <summary>
    /// Both are fetched again by name every Update, because each rebuild makes a new player for the
    /// camera to sit under.
    /// </summary>
    GameObject PLAYER;
    Animator CAM;

    /// <summary>
    /// True only from the end of MAK_ENEMY until a teardown; while false Update does nothing, so it
    /// never touches a half-built or destroyed player.
    /// </summary>
    bool READY;
    /// <summary>
    /// Cooldown flag: while a RESPAW coroutine is in its 15 s wait, no marker spawns another enemy.
    /// </summary>
    bool RESPAWS;
    /// <summary>
    /// Pause state; Update keeps running while it is set, with timeScale at 0.
    /// </summary>
    bool MENU;

    public string[] DADOS;
    /// <summary>
    /// Cover shown by PASS and RESETAR during the rebuild and hidden by MAK_ENEMY once the level is
    /// ready.
    /// </summary>
    public GameObject SCREEN;

    public GameObject PAUSED;

    public Text GAMETIME;

    void Start()
    {
        // TEMPO is set only here, so GAME TIME keeps counting across level changes and restarts
        // only when Start runs again.
        TEMPO = Time.time;
        AWE();   
    }

    /// <summary>
    /// Runs once per build: from Start, and from WA or RES after a teardown.
    /// </summary>
    void AWE()
    {
        // MAK_GRID writes from this index without resetting it, so it must be zero before the call
        // below.
        INDEX = 0;
        // Fresh container for all level objects; the chain finds it by name, so the old one must
        // already be gone, which the wait in WA and RES allows.
        GameObject ALL = new GameObject();
        ALL.name = "ALL";
        C_INIT();
        // Player stats return to their starting values on every build, including each level change
        // through PASS.
        INIT_STATUS();
        CONTROL = true;
        MAK_GRID();
        SPEEDLINE.SetActive(false);
        // Replaces any inspector-assigned source with the one on this object.
        SOM = GetComponent<AudioSource>();
        KEYS = new int[4];
        KEYS[0] = 0;
        KEYS[1] = 0;
        KEYS[2] = 0;
        KEYS[3] = 0;
    }

    /// <summary>
    /// X is the outer loop, so a cell's index is X * height + Y: on a 16x16 map, pixel (2,3) lands
    /// at index 35 with POS (2,0,3), one world unit per pixel.
    /// </summary>
    public void MAK_GRID()
    {
        // Arrays cover the whole texture, so every pixel has an entry, including those that place
        // nothing.
        POS = new Vector3[LEVEL[INDEX_LEVEL].width * LEVEL[INDEX_LEVEL].height];
        LEVEL_COLORS = new Color[LEVEL[INDEX_LEVEL].width * LEVEL[INDEX_LEVEL].height];
        for (int X = 0; X < LEVEL[INDEX_LEVEL].width; X++)
        {
            for (int Y = 0; Y < LEVEL[INDEX_LEVEL].height; Y++)
            {
                LEVEL_COLORS[INDEX] = LEVEL[INDEX_LEVEL].GetPixel(X, Y);
                POS[INDEX] = new Vector3(X, 0, Y);

                INDEX++;
            }
        }

        MAK_GROUND();
    }

    /// <summary>
    /// Each listed colour is a walkable cell and gets a floor quad at y 0 facing up and a ceiling
    /// quad at y 1 facing down; any other colour gets neither, leaving a side that MAK_WALL closes
    /// with a wall.
    /// </summary>
    public void MAK_GROUND()
    {
        for (int A = 0; A < POS.Length; A++)
        {
            if (LEVEL_COLORS[A] == Color.white
            || LEVEL_COLORS[A] == Color.green
            || LEVEL_COLORS[A] == Color.red
            || LEVEL_COLORS[A] == Color.blue
            || LEVEL_COLORS[A] == new Color(0, 100f / 255, 1, 1)
            || LEVEL_COLORS[A] == new Color(1, 1, 0, 1)
            || LEVEL_COLORS[A] == new Color(200f / 255, 200f / 255, 0, 1)
            || LEVEL_COLORS[A] == new Color(150f / 255, 150f / 255, 0, 1)
            || LEVEL_COLORS[A] == new Color(100f / 255, 100f / 255, 0, 1)
            || LEVEL_COLORS[A] == new Color(100f / 255, 100f / 255, 100f / 255, 1)
            || LEVEL_COLORS[A] == new Color(200f / 255, 200f / 255, 200f / 255, 1))
            {
                GameObject GROUND = GameObject.CreatePrimitive(PrimitiveType.Quad);
                GameObject CEIL = GameObject.CreatePrimitive(PrimitiveType.Quad);

                GROUND.transform.eulerAngles = new Vector3(90, 0, 0);
                GROUND.transform.position = POS[A];
                GROUND.transform.parent = GameObject.Find("ALL").transform;
                GROUND.isStatic = true;
                // The quad's MeshCollider is swapped for a BoxCollider, so a neighbouring floor
                // can stop MAK_WALL's raycasts.
                Destroy(GROUND.GetComponent<MeshCollider>());
                GROUND.AddComponent<BoxCollider>();
                // The GROUND tag is how MAK_WALL, MAK_TEX and PASS find floors.
                GROUND.tag = "GROUND";
                GROUND.name = "GROUND";

                CEIL.transform.eulerAngles = new Vector3(270, 0, 0);
                CEIL.transform.position = POS[A] + new Vector3(0, 1, 0);
                CEIL.transform.parent = GameObject.Find("ALL").transform;
                // Ceilings end up with no collider, so they block neither raycasts nor movement.
                Destroy(CEIL.GetComponent<MeshCollider>());
                CEIL.tag = "CEIL";              
            }
        }

        MAK_WALL();
    }

    /// <summary>
    /// For each floor, casts a 1-unit ray to each of the four sides; where nothing is hit, no floor
    /// borders that side, so a wall quad is placed on the cell edge, half a unit up and facing into
    /// the cell. Walls are parented to their floor, so destroying the floor removes them.
    /// </summary>
    public void MAK_WALL()
    {
        GameObject[] GROUNDS = GameObject.FindGameObjectsWithTag("GROUND");

        foreach (GameObject G in GROUNDS)
        {
            // With the floor turned 90 degrees about X, right is world +X and up is world +Z; the
            // four tests cover -X, +X, +Z and -Z in that order.
            if (!Physics.Raycast(G.transform.position, -G.transform.right, 1f))
            {
                GameObject WALL = GameObject.CreatePrimitive(PrimitiveType.Quad);

                WALL.transform.eulerAngles = new Vector3(0, 270, 0);
                WALL.transform.position = G.transform.position + new Vector3(-.5f, .5f, 0);
                WALL.name = "WALL";
                WALL.tag = "WALL";
                WALL.transform.parent = G.transform;
            }

            if (!Physics.Raycast(G.transform.position, G.transform.right, 1f))
            {
                GameObject WALL = GameObject.CreatePrimitive(PrimitiveType.Quad);

                WALL.transform.eulerAngles = new Vector3(0, 90, 0);
                WALL.transform.position = G.transform.position + new Vector3(.5f, .5f, 0);
                WALL.name = "WALL";
                WALL.tag = "WALL";
                WALL.transform.parent = G.transform;
            }

            if (!Physics.Raycast(G.transform.position, G.transform.up, 1f))
            {
                GameObject WALL = GameObject.CreatePrimitive(PrimitiveType.Quad);

                WALL.transform.eulerAngles = new Vector3(0, 0, 0);
                WALL.transform.position = G.transform.position + new Vector3(0, .5f, .5f);
                WALL.name = "WALL";
                WALL.tag = "WALL";
                WALL.transform.parent = G.transform;
            }

            if (!Physics.Raycast(G.transform.position, -G.transform.up, 1f))
            {
                GameObject WALL = GameObject.CreatePrimitive(PrimitiveType.Quad);

                WALL.transform.eulerAngles = new Vector3(0, 180, 0);
                WALL.transform.position = G.transform.position + new Vector3(0, .5f, -.5f);
                WALL.name = "WALL";
                WALL.tag = "WALL";
                WALL.transform.parent = G.transform;
            }
        }

        MAK_PLAYER();
    }

    /// <summary>
    /// Each green pixel spawns a half-scale capsule player carrying the main camera and an AIN aim
    /// point as children.
    /// </summary>
    public void MAK_PLAYER()
    {
        for (int A = 0; A < POS.Length; A++)
        {
            if (LEVEL_COLORS[A] == Color.green)
            { 
                // These locals shadow the PLAYER and CAM fields; Update fills the fields by name
                // later.
                GameObject PLAYER = GameObject.CreatePrimitive(PrimitiveType.Capsule);
                GameObject CAM = GameObject.Find("Main Camera");
                GameObject AIN = new GameObject();

                PLAYER.transform.localScale = new Vector3(.5f, .5f, .5f);
                PLAYER.transform.position = POS[A] + new Vector3(0, 0.5f, 0);
                PLAYER.transform.parent = GameObject.Find("ALL").transform;
                PLAYER.name = "PLAYER";
                PLAYER.tag = "Player";
                // Rotation is frozen so physics cannot tip the capsule; Update turns it by setting
                // euler angles directly.
                PLAYER.AddComponent<Rigidbody>().freezeRotation = true;
                PLAYER.AddComponent<NavMeshAgent>();
                CAM.transform.position = PLAYER.transform.position;
                // Parenting makes the camera follow and turn with the player; PASS unparents it
                // before destroying the player so the camera survives.
                CAM.transform.parent = PLAYER.transform;
                CAM.transform.eulerAngles = PLAYER.transform.eulerAngles;

                // One unit ahead, slightly right and 0.2 below the capsule centre; Update spawns
                // spells here and fires them along its forward.
                AIN.transform.position = PLAYER.transform.position + PLAYER.transform.forward + new Vector3(0.03f, -0.2f, 0);
                AIN.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                AIN.transform.parent = PLAYER.transform;
                AIN.name = "AIN";                
            }
        }

        StartCoroutine(MAK_TEX());
    }
    
    /// <summary>
    /// Assigns MAT and then a random texture to every floor, wall and ceiling. Int Random.Range
    /// excludes its upper bound, so the index stays in range, but each texture array needs at least
    /// one entry.
    /// </summary>
    IEnumerator MAK_TEX()
    {
        GameObject[] GROUNDS = GameObject.FindGameObjectsWithTag("GROUND");

        for (int A = 0; A < GROUNDS.Length; A++)
        {
            // Reading .material after assigning MAT gives each object its own copy, so the texture
            // set next stays on that object.
            GROUNDS[A].GetComponent<Renderer>().material = MAT;
            GROUNDS[A].GetComponent<Renderer>().material.mainTexture = GROUND_TEXTURE[Random.Range(0, GROUND_TEXTURE.Length)];
        }

        GameObject[] WALLS = GameObject.FindGameObjectsWithTag("WALL");

        for (int A = 0; A < WALLS.Length; A++)
        {
            WALLS[A].GetComponent<Renderer>().material = MAT;
            WALLS[A].GetComponent<Renderer>().material.mainTexture = WALL_TEXTURE[Random.Range(0, WALL_TEXTURE.Length)];
        }

        GameObject[] CEIL = GameObject.FindGameObjectsWithTag("CEIL");

        for (int A = 0; A < CEIL.Length; A++)
        {
            CEIL[A].GetComponent<Renderer>().material = MAT;
            // Ceilings draw from the ground textures.
            CEIL[A].GetComponent<Renderer>().material.mainTexture = GROUND_TEXTURE[Random.Range(0, GROUND_TEXTURE.Length)];
        }

        // The rest of the chain, and so READY, comes at least one frame after the textures are
        // set.
        yield return null;
            
        MAK_OBJ();
    }

    /// <summary>
    /// Places pickups and doors, each raised half a unit (doors 0.2) and turned 90 degrees about Z.
    /// The yellow shades (255,255,0), (200,200,0), (150,150,0) and (100,100,0) all clone OBJ[2] and
    /// set its KEYS.INDEX to 0 through 3, matching the four KEYS counters.
    /// </summary>
    public void MAK_OBJ()
    {
        for (int A = 0; A < POS.Length; A++)
        {
            if (LEVEL_COLORS[A] == Color.blue)
            {
                GameObject KEY = Instantiate(OBJ[0], POS[A] + new Vector3(0, 0.5f, 0), Quaternion.identity);

                KEY.transform.eulerAngles = new Vector3(0, 0, 90);
                KEY.transform.parent = GameObject.Find("ALL").transform;
            }

            if (LEVEL_COLORS[A] == new Color(0, 100f / 255, 1, 1))
            {
                GameObject OBJECT = Instantiate(OBJ[1], POS[A] + new Vector3(0, 0.5f, 0), Quaternion.identity);

                OBJECT.transform.eulerAngles = new Vector3(0, 0, 90);
                OBJECT.transform.parent = GameObject.Find("ALL").transform;
            }

            if (LEVEL_COLORS[A] == new Color(1, 1, 0, 1))
            {
                GameObject KEY = Instantiate(OBJ[2], POS[A] + new Vector3(0, 0.5f, 0), Quaternion.identity);

                KEY.transform.eulerAngles = new Vector3(0, 0, 90);
                KEY.GetComponent<KEYS>().INDEX = 0;
                KEY.transform.parent = GameObject.Find("ALL").transform;
            }

            if (LEVEL_COLORS[A] == new Color(200f / 255, 200f / 255, 0, 1))
            {
                GameObject KEY = Instantiate(OBJ[2], POS[A] + new Vector3(0, 0.5f, 0), Quaternion.identity);

                KEY.transform.eulerAngles = new Vector3(0, 0, 90);
                KEY.GetComponent<KEYS>().INDEX = 1;
                KEY.transform.parent = GameObject.Find("ALL").transform;
            }

            if (LEVEL_COLORS[A] == new Color(150f / 255, 150f / 255, 0, 1))
            {
                GameObject KEY = Instantiate(OBJ[2], POS[A] + new Vector3(0, 0.5f, 0), Quaternion.identity);

                KEY.transform.eulerAngles = new Vector3(0, 0, 90);
                KEY.GetComponent<KEYS>().INDEX = 2;
                KEY.transform.parent = GameObject.Find("ALL").transform;
            }

            if (LEVEL_COLORS[A] == new Color(100f / 255, 100f / 255, 0, 1))
            {
                GameObject KEY = Instantiate(OBJ[2], POS[A] + new Vector3(0, 0.5f, 0), Quaternion.identity);

                KEY.transform.eulerAngles = new Vector3(0, 0, 90);
                KEY.GetComponent<KEYS>().INDEX = 3;
                KEY.transform.parent = GameObject.Find("ALL").transform;
            }

            if (LEVEL_COLORS[A] == new Color(100f / 255, 100f / 255, 100f / 255, 1))
            {
                GameObject DOOR = Instantiate(OBJ[3], POS[A] + new Vector3(0, 0.2f, 0), Quaternion.identity);

                DOOR.transform.eulerAngles = new Vector3(0, 0, 90);
                DOOR.transform.parent = GameObject.Find("ALL").transform;
            }
        }

        SURFACE();
    }

    /// <summary>
    /// Adds a ground plane sized to the map and bakes the nav mesh on it with LAYER; it runs after
    /// floors, walls and objects exist and before enemy markers.
    /// </summary>
    public void SURFACE()
    {
        GameObject SURFACE = GameObject.CreatePrimitive(PrimitiveType.Plane);
       
        SURFACE.transform.eulerAngles = Vector3.zero;
        // A Plane primitive is 10 units square, so with a scale of width / 11.51 a 16-pixel map
        // gives about 1.39, a plane about 13.9 units wide, centred at the fixed point (7, 7).
        SURFACE.transform.localScale = new Vector3(LEVEL[INDEX_LEVEL].width / 11.51f, 1, LEVEL[INDEX_LEVEL].height / 11.51f);
        SURFACE.transform.position = new Vector3(7.0f, -0.04f, 7.0f);
        SURFACE.AddComponent<NavMeshSurface>().layerMask = LAYER;
        SURFACE.GetComponent<NavMeshSurface>().BuildNavMesh();
        SURFACE.GetComponent<Renderer>().material = MAT3;
        SURFACE.name = "SURFACE";
        SURFACE.transform.parent = GameObject.Find("ALL").transform;

        NSTAT();
    }

    /// <summary>
    /// White cells, which MAK_GROUND also floors, get an OBJ[4] instance tagged WALL; MAK_TEX has
    /// already run and skips it, but PASS and RESETAR destroy it with the walls.
    /// </summary>
    public void NSTAT()
    {
        for (int A = 0; A < POS.Length; A++)
        {
            if (LEVEL_COLORS[A] == Color.white)
            {
                GameObject NSTATUE = Instantiate(OBJ[4], POS[A], Quaternion.identity);

                NSTATUE.transform.eulerAngles = new Vector3(270, 0, 0);
                NSTATUE.tag = "WALL";
                NSTATUE.transform.parent = GameObject.Find("ALL").transform;
            }
        }

        MAK_ENEMY();
    }

    /// <summary>
    /// Red cells get only empty ENEMY-tagged markers; real enemies come from RESPAW when the player
    /// comes within 3 units of one. As the last build step it hides the cover and sets READY.
    /// </summary>
    public void MAK_ENEMY()
    {
        for (int A = 0; A < LEVEL_COLORS.Length; A++)
        {
            if (LEVEL_COLORS[A] == Color.red)
            {
                GameObject ENEMY = new GameObject();

                ENEMY.transform.position = POS[A];
                ENEMY.transform.parent = GameObject.Find("ALL").transform;
                ENEMY.name = "ENEMY";
                ENEMY.tag = "ENEMY";
            }
        }

        SCREEN.SetActive(false);
        READY = true;
    }

    /// <summary>
    /// Runs every frame, even while paused, since pausing only changes timeScale.
    /// </summary>
    void Update()
    {
        if (READY && CONTROL)
        {
            COMANDOS();

            // While paused, time stands still and WA's wait would never end.
            if (Input.GetKeyDown(KeyCode.Space) && !MENU)
                PASS();

            if (STARTF)
            {
                // Each frame that STARTF is true flips the pause; timeScale 0 then freezes physics
                // and scaled waits, but not this method.
                MENU = !MENU;
            }

            if (MENU)
                Time.timeScale = 0;
            else
                Time.timeScale = 1;

            PAUSED.SetActive(MENU);

            // At most one level per frame: XP 101 against NXP 100 raises NXP to 300 to 398 (Range
            // excludes 150, then times 2), adds 10 to 19 to max HP with HP refilled, and 5 to 9 to
            // max MP.
            if (XP > NXP)
            {
                NXP += Random.Range(100, 150) * 2;
                LV++;
                HP_TOTAL += Random.Range(10, 20);
                HP = HP_TOTAL;
                MP_TOTAL += Random.Range(5, 10);
            }

            // HP lost in DAMAGE is checked here, so death takes effect on the next frame after the
            // drop.
            if (HP <= 0)
            {
                SceneManager.LoadScene(0);
            }

            // A fixed 0.05 per frame, so the rate depends on frame rate, continues while paused
            // and can pass MP_TOTAL by up to 0.05.
            if (MP < MP_TOTAL)
                MP += 0.05f;

            // Time.time is scaled, so paused time is not counted. Example: T = 3725.4 s gives H 1,
            // M 2, S 5, shown as 01:02:05; hours wrap at 24.
            float T = Time.time - TEMPO;
            int H = ((int)T / 3600) % 24;
            int M = ((int)T / 60) % 60;
            int S = (int)(T % 60);
            GAMETIME.text = "GAME TIME: " + H.ToString("00") + ":" + M.ToString("00") + ":" + S.ToString("00");

            // Fetched again every frame because each rebuild replaces the player and its AIN
            // child.
            PLAYER = GameObject.Find("PLAYER");
            CAM = GameObject.Find("Main Camera").GetComponent<Animator>();
            GameObject AIN = GameObject.Find("AIN");
            Vector3 VECT = new Vector3(AXISX, 0, AXISY);

            // Distance culling: every renderer whose pivot is more than 9 units from the player is
            // hidden and shown again once back in range; UI graphics are not Renderers and stay
            // visible.
            Renderer[] ALL = FindObjectsOfType<Renderer>();

            foreach (Renderer R in ALL)
            {
                if (Vector3.Distance(R.transform.position, PLAYER.transform.position) > 9f)
                {
                    R.enabled = false;
                }

                else
                {
                    R.enabled = true;
                }
            }

            SPEEDLINE.SetActive(L1 && VECT != Vector3.zero && !MENU);
            // Reads SPEED before this frame's L1 check below, so the pitch (0.75 or 1.5) lags one
            // frame.
            SOM.pitch = SPEED / 2;
            CAM.SetBool("WALK", VECT != Vector3.zero);

            // Fires when R1F is true and MP exceeds 5: the projectile starts 0.1 up and half a
            // unit behind AIN, moves at 2 units/s along AIN's forward and is destroyed after 3 s.
            if (R1F)
            {
                if (MP > 5)
                {
                    Rigidbody RIG = Instantiate(MAGIC, AIN.transform.position + new Vector3(0, 0.1f, 0) - AIN.transform.forward / 2, Quaternion.identity);
                    RIG.velocity = AIN.transform.forward * 2;

                    HAND.Play("HAND");
                    SOM.PlayOneShot(SONS[1]);
                    Destroy(RIG.gameObject, 3);
                }
            }

            if (L1)
            {
                SPEED = 3;
            }

            else
            {
                SPEED = 1.5f;
            }

            if (VECT != Vector3.zero)
            {
                CAM.speed = SPEED;
                // TransformDirection turns the input vector to the player's facing; the result has
                // no vertical part, so setting velocity each frame also holds vertical speed at
                // zero.
                PLAYER.GetComponent<Rigidbody>().velocity = PLAYER.transform.TransformDirection(VECT * SPEED);

                // Footsteps start only when nothing else is playing, so they do not stack, and
                // stay silent while paused.
                if (!MENU && !SOM.isPlaying)
                {
                    SOM.PlayOneShot(SONS[0]);
                }
            }

            else
            {
                // Zeroing velocity stops the player at once, without sliding.
                PLAYER.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }

            if (!MENU)
            {
                // Turns 5 degrees per frame at full axis; skipped when paused because this method
                // keeps running at timeScale 0.
                PLAYER.transform.eulerAngles += new Vector3(0, AXISX1 * 5, 0);
            }

            // MP values are cast to int for display only.
            HUD.text = "LV <Color=green>" + LV + "</Color>  XP <Color=green>" + XP + "/" + NXP + "</Color>  HP <Color=green>" + HP + "/" + HP_TOTAL + "</Color>  MP <Color=green>" + (int)MP + "/" + (int)MP_TOTAL + "</Color>  MAGICPOWER  <Color=green>" + POWER_MAGIC + "</Color>  KEYS [<Color=green>" + KEYS[0] + "</Color>] [<Color=green>" + KEYS[1] + "</Color>] [<Color=green>" + KEYS[2] + "</Color>] [<Color=green>" + KEYS[3] + "</Color>]";
            // The damage flash loses 3% of its remaining alpha each frame: after 23 frames,
            // 0.97^23 ≈ 0.50.
            HIT.color = new Color(1, 1, 1, Mathf.Lerp(HIT.color.a, 0, 0.03f));

            // This local shadows the ENEMYS prefab array and holds every ENEMY-tagged object,
            // including MAK_ENEMY's markers.
            GameObject[] ENEMYS = GameObject.FindGameObjectsWithTag("ENEMY");

            foreach (GameObject E in ENEMYS)
            {
                if (Vector3.Distance(PLAYER.transform.position, E.transform.position) < 3.0f)
                {
                    // Lets only one enemy spawn per 15 s across all markers, even when several are
                    // in range.
                    if (!RESPAWS)
                    {
                        StartCoroutine(RESPAW(E.transform.position));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clones ENEMYS[0] at the given spot under ALL, then holds the cooldown flag for 15 s of
    /// scaled time; the parameter shadows the POS field.
    /// </summary>
    public IEnumerator RESPAW(Vector3 POS)
    {
        RESPAWS = true;

        GameObject E = Instantiate(ENEMYS[0], POS, Quaternion.identity);
        E.transform.parent = GameObject.Find("ALL").transform;

        yield return new WaitForSeconds(15f);
        RESPAWS = false;
    }

    /// <summary>
    /// HP loss and the flash arrive 0.4 s later through DAMAGE, and Update checks for death on its
    /// next frame.
    /// </summary>
    public void HITS(int DANO)
    {
        StartCoroutine(DAMAGE(DANO));
    }

    IEnumerator DAMAGE(int DANO)
    {
        yield return new WaitForSeconds(.4f);
        HP -= DANO;
        // Full-alpha white restarts the flash that Update fades out.
        HIT.color = Color.white;
    }

    /// <summary>
    /// Plays clip INDEX after 0.5 s if the source is idle; the last wait only keeps the coroutine
    /// alive another 0.5 s. INDEX here shadows the field.
    /// </summary>
    public IEnumerator WALK(int INDEX)
    {
        yield return new WaitForSeconds(.5f);

        if (!SOM.isPlaying)
        {
            SOM.PlayOneShot(SONS[INDEX]);
        }

        yield return new WaitForSeconds(.5f);
    }

    /// <summary>
    /// This tears the current level down and loads the next one; after the last, the first again.
    /// </summary>
    public void PASS()
    {
        GameObject[] ENEMY = GameObject.FindGameObjectsWithTag("ENEMY");
        GameObject[] WALL = GameObject.FindGameObjectsWithTag("WALL");
        GameObject[] WALLC = GameObject.FindGameObjectsWithTag("WALL_CRACKED");
        GameObject[] DOOR = GameObject.FindGameObjectsWithTag("DOOR");
        GameObject[] KEY = GameObject.FindGameObjectsWithTag("KEY");
        GameObject[] CEIL = GameObject.FindGameObjectsWithTag("CEIL");
        GameObject[] GROUND = GameObject.FindGameObjectsWithTag("GROUND");
        GameObject[] OTHERS = GameObject.FindGameObjectsWithTag("MAP");

        foreach (GameObject O in ENEMY)
        {
            Destroy(O);
        }

        foreach (GameObject O in WALL)
        {
            Destroy(O);
        }

        foreach (GameObject O in WALLC)
        {
            Destroy(O);
        }

        foreach (GameObject O in DOOR)
        {
            Destroy(O);
        }

        foreach (GameObject O in KEY)
        {
            Destroy(O);
        }

        foreach (GameObject O in CEIL)
        {
            Destroy(O);
        }

        foreach (GameObject O in GROUND)
        {
            Destroy(O);
        }

        foreach (GameObject O in OTHERS)
        {
            Destroy(O);
        }

        // With READY false, Update skips every frame between this teardown and the next build's
        // MAK_ENEMY.
        READY = false;

        // Unparented first because destroying PLAYER would destroy its children, the camera
        // included.
        GameObject.Find("Main Camera").transform.parent = null;
        Destroy(GameObject.Find("PLAYER"));
        Destroy(GameObject.Find("SURFACE"));
        // Destroying ALL takes its remaining children with it, whatever their tags.
        Destroy(GameObject.Find("ALL"));
        SCREEN.SetActive(true);
        StartCoroutine(WA());
    }

    /// <summary>
    /// Same teardown as PASS, but RES rebuilds the current INDEX_LEVEL instead of advancing it.
    /// </summary>
    public void RESETAR()
    {
        GameObject[] ENEMY = GameObject.FindGameObjectsWithTag("ENEMY");
        GameObject[] WALL = GameObject.FindGameObjectsWithTag("WALL");
        GameObject[] WALLC = GameObject.FindGameObjectsWithTag("WALL_CRACKED");
        GameObject[] DOOR = GameObject.FindGameObjectsWithTag("DOOR");
        GameObject[] KEY = GameObject.FindGameObjectsWithTag("KEY");
        GameObject[] CEIL = GameObject.FindGameObjectsWithTag("CEIL");
        GameObject[] GROUND = GameObject.FindGameObjectsWithTag("GROUND");
        GameObject[] OTHERS = GameObject.FindGameObjectsWithTag("MAP");

        foreach (GameObject O in ENEMY)
        {
            Destroy(O);
        }

        foreach (GameObject O in WALL)
        {
            Destroy(O);
        }

        foreach (GameObject O in WALLC)
        {
            Destroy(O);
        }

        foreach (GameObject O in DOOR)
        {
            Destroy(O);
        }

        foreach (GameObject O in KEY)
        {
            Destroy(O);
        }

        foreach (GameObject O in CEIL)
        {
            Destroy(O);
        }

        foreach (GameObject O in GROUND)
        {
            Destroy(O);
        }

        foreach (GameObject O in OTHERS)
        {
            Destroy(O);
        }

        READY = false;

        GameObject.Find("Main Camera").transform.parent = null;
        Destroy(GameObject.Find("PLAYER"));
        Destroy(GameObject.Find("SURFACE"));
        Destroy(GameObject.Find("ALL"));
        SCREEN.SetActive(true);
        StartCoroutine(RES());
    }

    /// <summary>
    /// With 3 levels, index 2 becomes 0. The wait lets the deferred Destroy calls finish before AWE
    /// searches by tag and name again; without it the new build would find the old floors and ALL.
    /// </summary>
    IEnumerator WA()
    {
        INDEX_LEVEL = (INDEX_LEVEL + 1) % LEVEL.Length;
        POS = new Vector3[0];
        LEVEL_COLORS = new Color[0];

        yield return new WaitForSeconds(1f);
        AWE();
    }

    /// <summary>
    /// Same as WA minus the index change, so the same map is rebuilt.
    /// </summary>
    IEnumerator RES()
    {
        POS = new Vector3[0];
        LEVEL_COLORS = new Color[0];

        yield return new WaitForSeconds(1f);
        AWE();
    }
}
