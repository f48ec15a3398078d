using UnityEngine;
using System.Collections;

public class TestCode : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("coroutineBigInteger");
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator coroutineBigInteger() {
        // Waits one frame before building and logging the value.
        yield return null;
        // This value is far outside the range of long.
        CustomBigInteger interger = new CustomBigInteger(1.234567891234E+70);

        Debug.Log("interger " + interger.ToString());


    }
}
