using UnityEngine;

public class CharacterReplaceModelIfLoop : MonoBehaviour
{
    public Mesh m_mesh;
    public Material m_material;
    // Start is called just before any of the Update methods is called the first time.
    void Start ()
    {
		if( MgrSave.IsInLoopMode() ) 
        {
            // Direct cast, so this throws if the attached renderer is not a SkinnedMeshRenderer.
            SkinnedMeshRenderer skin = (SkinnedMeshRenderer)renderer;		
            skin.sharedMesh = m_mesh;	
            renderer.material = m_material;
        }
    }	
}
