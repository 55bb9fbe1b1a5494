/*
 * On trigger contact with a PickAble object, plays the blast sound, spawns break-wall and blast
 * effects at the object, removes them after 5 and 6 seconds, and destroys the object.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public GameObject blastPrefab;
    public GameObject breakWallPrefab;
    AudioSource audioSource;
    public AudioClip blastSound;
    bool fire;

    void Start()
    {
        // Looks the source up once by the object name "Canvas".
        audioSource = GameObject.Find("Canvas").GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PickAble")
        {
            audioSource.PlayOneShot(blastSound);
            GameObject tempwall = Instantiate(breakWallPrefab, other.transform.position, Quaternion.identity);
            GameObject temp = Instantiate(blastPrefab, other.transform.position, Quaternion.identity);
            Destroy(tempwall, 5);
            Destroy(temp, 6);
            Destroy(other.gameObject);
        }
    }
}
