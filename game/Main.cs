/*
 * Keeps one object alive across scene loads: the first instance persists and later copies destroy
 * themselves. When the inspector flag `Reset` is ticked, `Start` wipes all saved data through
 * `Configuration`.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
   [SerializeField] private bool Reset;
    
   private static Main s_instance = null;
 
   void Awake()
   {
      if (s_instance == null)
      {
         s_instance = this;
 
         DontDestroyOnLoad(this.gameObject);

         Initialize();
      }
      else
      {
         Destroy(this.gameObject);
      }
   }
    
   void OnDestroy()
   {
      // Clears the static slot only when the kept instance is destroyed, not a discarded copy.
      if (s_instance == this)
      {
         s_instance = null;
      }
   }
 
   void Initialize()
   {
   }
   
   void Start()
   {
      
       if(Reset)
         Configuration.Instance.resetGame();
   }
 
   void Update()
   {
   }
}
