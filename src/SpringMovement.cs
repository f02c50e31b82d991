/*
 * Animates one falling UI element. Init stores its fractional list position and the canvas bounds,
 * and Enable picks a random start above the canvas and shows it. Update then spins it and drops it
 * faster each frame until it passes below the bottom and hides itself.
 */
using UnityEngine;

public class SpringMovement : MonoBehaviour
{
    private const float minInitialSpeed = 1000f;
    private const float maxInitialSpeed = 1200f;
    private const float acceleration = 1000f;
    private const float minRotationSpeed = -500f;
    private const float maxRotationSpeed = 500f;

    public RectTransform myRectTransform;
    public GameObject myGameObject;
    private float rotationSpeed;
    private float speed;

    private float maxX;
    private float maxY;

    public float myPositionInList;

    // Update is called once per frame
    void Update()
    {
        // Speed grows by 1000 units per second, so the fall accelerates.
        speed += Time.deltaTime * acceleration;
        myRectTransform.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
        // Moves the element down by the current speed.
        myRectTransform.anchoredPosition += Time.deltaTime * -1 * Vector2.up * speed;
        // Once it drops below y = -119 the object is hidden; a later Enable re-randomizes it.
        if (myRectTransform.anchoredPosition.y < -119)
        {
            Disable();
        }
    }

    public void InitWithIndex(float myIndex, float maxIndex, float canvasX, float canvasY)
    {
        // Gives a fraction, so index 3 of 6 gives 0.5.
        myPositionInList = myIndex / maxIndex;

        maxX = canvasX;
        maxY = canvasY;
    }

    public void SetRandomPosition()
    {
        speed = Random.Range(minInitialSpeed, maxInitialSpeed);
        rotationSpeed = Random.Range(minRotationSpeed, maxRotationSpeed);
        float startX = Random.Range(0, maxX);
        // Starts between maxY and 1.5 times maxY; maxY 800 at fraction 0.5 gives 800/2*0.5+800 =
        // 1000.
        float startY = maxY / 2 * myPositionInList + maxY;
        float yJitter = Random.Range(-60f, 60f);
        // Integer overload, so the offset is a whole number from -10 to 9 degrees.
        float rotationOffset = Random.Range(-10, 10);

        myRectTransform.Rotate(Vector3.forward * rotationOffset); 
        myRectTransform.anchoredPosition = new Vector2(startX, startY + yJitter);
    }

    public void Enable()
    {
        SetRandomPosition();
        myGameObject.SetActive(true);
    }

    public void Disable()
    {
        myGameObject.SetActive(false);
    }
}
