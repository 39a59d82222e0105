/*
 * Drives lockstep collider nodes from ordinary Unity objects in a physics test scene. At Start,
 * each listed game object gets a ColliderCtrl, which spawns a child marker whose offset gives a
 * velocity. It also gets a ColliderTest root, whose nodes come from
 * PhysicsUtility.createColliderNode. Every frame, testPhysics copies each transform into its root,
 * simulates the node, then checks each unordered node pair once through cached CollisionPair
 * objects. Contact callbacks write the latest event to the log and to the shared static Text
 * s_tips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lockstep;

public class ColliderCtrl : MonoBehaviour
{
    /// <summary>
    /// 本质是生成一个虚拟的碰撞体 产生一个位移向量
    /// </summary>
    public void init()
    {
        // Clones this object as a child, strips the clone's ColliderCtrl and Collider so it acts
        // only as a marker, then centres it on the parent; this must run before getVelo.
        var testObj = Instantiate<GameObject>(gameObject, transform);
        DestroyImmediate(testObj.GetComponent<ColliderCtrl>());
        DestroyImmediate(testObj.GetComponent<Collider>());
        veloTrans = testObj.transform;
        veloTrans.localPosition = Vector3.zero;
        testObj.name = "veloVector";
    }

    /// <summary>
    /// The marker starts at zero offset, so velocity is zero until the child is moved; for example,
    /// a parent at (1,0,0) with its marker at (3,0,0) gives (2,0,0).
    /// </summary>
    public Vector3 getVelo() => veloTrans.position - transform.position;

    private Transform veloTrans;
}

/// <summary>
/// 用recttansfrom驱动碰撞盒
/// </summary>
public class ColliderTest : ColliderRoot
{
    public ColliderCtrl root;
    Transform rootTrans;

    private static uint s_idx;
    private uint id;

    public ColliderTest(ColliderCtrl pRoot)
    {
        root = pRoot;
        rootTrans = root.transform;
        // Post-increment gives each instance a distinct id: 0, 1, 2 in creation order.
        id = s_idx++;
        // Called once here so position, rotation and velocity hold values before the first Update.
        simulate();
        onContact += handleContact;
        onContactEnter += handleContactEnter;
        onContactExit += handleContactExit;
    }

    public override uint getIdentity()
    {
        return id;
    }

    public override bool isActive()
    {
        return rootTrans.gameObject.activeSelf;
    }

    public void simulate()
    {
        pos = new Vector2d(rootTrans.position);
        _rotation.SetRight(new Vector2d(rootTrans.right));
        _curVelocity = new Vector2d(root.getVelo());
    }

    void handleContact(ColliderNode suffer, ColliderNode other)
    {
        var str = "Contact: " + ((suffer.root as ColliderTest).root).name + " " + ((other.root as ColliderTest).root).name;
        // Writes and logs only when the message differs from the text already shown, so a contact
        // repeated every frame is logged once.
        if (str != testPhysics.s_tips.text)
        {
            Debug.Log(str);
            testPhysics.s_tips.text = str;
        }
    }

    void handleContactEnter(ColliderNode suffer, ColliderNode other)
    {
        var str = "ContactEnter: " + ((suffer.root as ColliderTest).root).name + " " + ((other.root as ColliderTest).root).name;
        if (str != testPhysics.s_tips.text)
        {
            Debug.Log(str);
            testPhysics.s_tips.text = str;
        }
    }

    void handleContactExit(ColliderNode suffer, ColliderNode other)
    {
        var str = "ContactExit: " + ((suffer.root as ColliderTest).root).name + " " + ((other.root as ColliderTest).root).name;
        if (str != testPhysics.s_tips.text)
        {
            Debug.Log(str);
            testPhysics.s_tips.text = str;
        }
    }
}

public class testPhysics : MonoBehaviour
{

    public static testPhysics instance;

    public List<GameObject> colliders;
    public static Text s_tips;
    public Text tips;
    List<ColliderNode> colliderNodes = new List<ColliderNode>();
    List<CollisionPair> pairs = new List<CollisionPair>();
    void Start()
    {
        instance = this;
        foreach (var go in colliders)
        {
            var tmp = go.AddComponent<ColliderCtrl>();
            tmp.init();
            var root = new ColliderTest(tmp);
            var list = PhysicsUtility.createColliderNode(go, root);
            colliderNodes.AddRange(list);
        }

        s_tips = tips;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var node in colliderNodes)
        {
            (node.root as ColliderTest).simulate();
            node.simulate();
        }
        // k numbers pairs in loop order and advances even for skipped pairs, so each index maps to
        // the same two nodes every frame; with three nodes, 0 is (0,1), 1 is (0,2) and 2 is (1,2).
        int k = 0;
        for (int i = 0, len = colliderNodes.Count; i < len; i++)
        {
            var lhs = colliderNodes[i];
            for (int j = i + 1; j < len; j++)
            {
                var rhs = colliderNodes[j];
                var pair = getPair(k++, lhs, rhs);
                if (!lhs.isActive() || !rhs.isActive()) continue;
                if (lhs.checkOrigin(rhs)) continue;
                pair.checkCollision();
            }
        }
    }

    CollisionPair getPair(int idx, ColliderNode lhs, ColliderNode rhs)
    {
        // Reuses the pair cached at this index; init runs only when the pair is first created, so
        // this relies on colliderNodes keeping the same order after Start.
        if (pairs.Count > idx) return pairs[idx];
        else
        {
            var tmp = new CollisionPair();
            pairs.Add(tmp);
            tmp.init(lhs, rhs);
            return tmp;
        }
    }
}
