/*
 * Spawns effect prefabs by indexing effectAssets with an EFFECT_ASSET_TYPE value and parents each
 * copy under this object; Instance finds the scene's EffectManager lazily and throws if there is
 * none. Coroutines delay a single spawn or scatter a burst of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class EffectManager : MonoBehaviour {

    public GameObject[] effectAssets;

    public EffectManager() { }

    static EffectManager _instance = null;

    public static EffectManager Instance
    {
        get
        {

            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(EffectManager)) as EffectManager;

                if (_instance == null)
                    throw new System.Exception("EffectManagerオブジェクトがシーン中に存在しません");
            }
            return _instance;
        }
    }


    public void Create(EFFECT_ASSET_TYPE effect, Vector3 pos, Vector3 rot, string debug = "")
    {
        // The enum value cast to int is the array index, so effectAssets must follow the enum's
        // order; a value beyond the array throws IndexOutOfRangeException.
        GameObject spawn = Instantiate(effectAssets[(int)effect]) as GameObject;
        spawn.name = effectAssets[(int)effect].ToString();
        spawn.transform.parent = transform;
        spawn.transform.position = pos;
        spawn.transform.localEulerAngles = rot;
        // The optional debug text is put in front of the name.
        spawn.name = debug + spawn.name;
        // Copies of flareCombo are not destroyed here; every other effect is destroyed after one
        // second.
        if (effect != EFFECT_ASSET_TYPE.flareCombo)
        {
            Destroy(spawn, 1f);
        }
    }

    void CreateWithDelay(EFFECT_ASSET_TYPE effect, Vector3 pos, Vector3 rot, float waitTime)
    {
        StartCoroutine(ExecCreateWithDelay(effect, pos, rot, waitTime));
    }

    IEnumerator ExecCreateWithDelay(EFFECT_ASSET_TYPE effect, Vector3 pos, Vector3 rot, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Create(effect, pos, rot);
    }


    public IEnumerator BombEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        int x = 0;
        while (x < 12)
        {
            // Twelve bangs, one per frame, inside an ellipse of radius 8 in x and 3.5 in y at z 0;
            // for example, a circle point (0.5, -0.2) gives (4, -0.7, 0).
            Vector2 circle = Random.insideUnitCircle;
            float randomX = circle.x * 8;
            float randomY = circle.y * 3.5f;
            Vector3 randomPos = new Vector3(randomX, randomY, 0);

            Create(EFFECT_ASSET_TYPE.mediumBang, randomPos, Vector3.zero);
            yield return null;
            x++;
        }
    }

    class EffectSpawnList
    {
        public EFFECT_ASSET_TYPE effect;
        public Vector3 pos;
        public Vector3 rot;
        public EffectSpawnList(EFFECT_ASSET_TYPE _effect, Vector3 _pos, Vector3 _rot)
        {
            effect = _effect;
            pos = _pos;
            rot = _rot;
        }

    }
    
}
