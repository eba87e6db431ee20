using UnityEngine;

public class GalaxyGenerator : MonoBehaviour
{
    public GameObject starParticle;

    public int particles;
    public float radiusIncrement;
    public float startAngle, startRadius;
    public float offsetVarience;
    public float sizeVarienceStart, sizeVarienceEnd;
    public Vector3 modifier = new Vector3(1, 1, 1);
    public Vector3 varienceStart, varienceEnd;
    public Color[] startColor1, startColor2;
    public float[] colorWeight;

    /// <summary>
    /// Six pi is three full turns of the spiral.
    /// </summary>
    private float maxAngle = Mathf.PI * 6; // Number of cycles will never change, so this is a constant

    void Start()
    {
        float radius = startRadius;
        float angle = startAngle;

        // Gets the varience variables
        Vector3 varience = varienceStart;
        float sizeVarience = sizeVarienceStart;

        // Offsets the end position to where it is supposed to be
        maxAngle += startAngle;

        while (angle < maxAngle)
        {
            // A negative radius is halved
            float radiusUsed = radius < 0 ? radius / 2 : radius;

            // Affected by varience pattern
            ParticleSystem starSystem = starParticle.GetComponent<ParticleSystem>();
            // Uniform jitter within plus or minus varience on each axis.
            Vector3 adjVarience = new Vector3(Random.Range(-varience.x, varience.x), Random.Range(-varience.y, varience.y), Random.Range(-varience.z, varience.z));
            // Ties the z jitter to the y jitter.
            adjVarience.z += adjVarience.y;

            // Modifies since the given x-z coordinates work with a circle
            Vector3 pos = new Vector3(Mathf.Cos(angle) * modifier.x, Mathf.Sin(angle) * modifier.y, Mathf.Sin(angle) * modifier.z) * radiusUsed + adjVarience;
            pos += transform.position; // Make sure it uses its spot

            if (starSystem != null)
            {
                // Weights act as running thresholds: below w0 picks band 0, below w0+w1 band 1,
                // else band 2. Needs two weights and three colour pairs.
                if (colorWeight.Length > 0)
                {
                    int index;
                    float rand = Random.Range(0.0f, 1.0f);

                    if (rand < colorWeight[0])
                    {
                        index = 0;
                    }
                    else if (rand < colorWeight[0] + colorWeight[1])
                    {
                        index = 1;
                    }
                    else
                    {
                        index = 2;
                    }

                    // Each channel is drawn between the two colours of the chosen band. The
                    // settings are written on starParticle before Instantiate, so each clone
                    // copies the values of its own step.
                    starSystem.startColor = new Color(Random.Range(startColor1[index].r, startColor2[index].r), 
                                                Random.Range(startColor1[index].g, startColor2[index].g), 
                                                Random.Range(startColor1[index].b, startColor2[index].b),
                                                Random.Range(startColor1[index].a, startColor2[index].a));
                }

                // Size is only set when a size range is given; otherwise the prefab's own size
                // stays.
                if (sizeVarienceStart != sizeVarienceEnd)
                {
                    starSystem.startSize = sizeVarience;
                }

                // Apply some rotation
                starSystem.startRotation = Random.Range(-Mathf.PI, Mathf.PI);
            }

            // Spawn in the star
            GameObject obj = Instantiate(starParticle, pos, Quaternion.identity) as GameObject;
            // Parenting keeps all stars under the generator in the hierarchy.
            obj.transform.SetParent(transform);

            // Calculates what the next values are going to be for radius and angle
            angle += ((maxAngle - startAngle) / particles) + ((maxAngle - startAngle) / particles) * Random.Range(-offsetVarience, offsetVarience);
            // Radius grows by about radiusIncrement over the whole spiral.
            radius += (radiusIncrement / particles) + (radiusIncrement / particles) * Random.Range(-offsetVarience, offsetVarience);
            // varience and sizeVarience move in equal steps from their start values toward their
            // end values.
            varience += (varienceEnd - varienceStart) / particles;
            sizeVarience += (sizeVarienceEnd - sizeVarienceStart) / particles;
        }
    }

    void Update()
    {

    }
}
