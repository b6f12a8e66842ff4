/*
 * Applies a randomly picked look to the scene: StartChanges turns the directional light to one
 * Levels entry's angles, tints five materials with that entry's colour and puts a random texture
 * on the ground material. The light is found by name in Start, so StartChanges must run after it.
 */
using UnityEngine;

public class DayNightManager : MonoBehaviour
{
    public static DayNightManager instance;

    public Material Ground;
    public Material Wall;
    public Material Mountain1;
    public Material Mountain2;
    public Material Buildings;

    public Texture2D[] GroundTexture;

    public level[] Levels;

    [System.Serializable]
    public struct level
    {
        public Vector3 Sun;
        public Color GroundColor;
    }

    private Transform LightObject;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        LightObject = GameObject.Find("Directional Light").transform;
    }

    public void StartChanges()
    {
        // The preset and the texture are drawn separately, so any texture can appear with any
        // preset; both arrays must be non-empty.
        int _id = Random.Range(0, Levels.Length);
        int _newtexture = Random.Range(0, GroundTexture.Length);

        LightObject.eulerAngles = Levels[_id].Sun;

        Ground.color = Levels[_id].GroundColor;
        Wall.color = Levels[_id].GroundColor;
        Mountain1.color = Levels[_id].GroundColor;
        Mountain2.color = Levels[_id].GroundColor;
        Buildings.color = Levels[_id].GroundColor;
        Ground.mainTexture = GroundTexture[_newtexture];
    }
}
