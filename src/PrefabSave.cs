/*
 * Draws a single button while a prefab is assigned; clicking it only writes a message to the error
 * log.
 */
using UnityEngine;


public class PrefabSave : MonoBehaviour
{

    public GameObject prefab; //你要存储的某节点的对象

    private void Awake()
    {

    }

    void OnGUI()
    {
        if (prefab == null)  return;

        if (GUILayout.Button("保存预设"))
        {
            Debug.LogError("保存成功");
        }


    }


    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
   

    }
}
