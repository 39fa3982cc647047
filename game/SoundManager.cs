/*
 * Plays skater sounds and pickup sounds on two separate audio sources, so pickups never cut off
 * the skating loop. Mute works by setting both volumes to zero rather than stopping playback. The
 * saved sound setting is applied in `Start`.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
   [SerializeField] private AudioClip _idle;
   [SerializeField] private AudioClip _jumpPre;
   [SerializeField] private AudioClip _jumpPost;
   [SerializeField] private AudioClip _caida;
   [SerializeField] private AudioClip _coin;
   [SerializeField] private AudioClip _powerup;
   [SerializeField] private AudioSource _coinsSource;
   [SerializeField] private AudioSource _skaterSource;

   private float _coinTimer;

   void Start()
   {
      _coinTimer = 0.0f;
      
      setEnabled(Configuration.Instance.getSound());
   }
   
   void Update()
   {
      // Counts time since the last coin, stopping once it reaches about one second; `playCoin`
      // sets it back to zero.
      if ( _coinTimer < 1f)
      {
         _coinTimer += Time.deltaTime;
      }
   }

   public void playIdle()
   {
      _skaterSource.Play(); 
   }
   
   public void stopIdle()
   {
      _skaterSource.Stop();
   }

   public void playJumpPre()
   {
      _skaterSource.PlayOneShot(_jumpPre); 
   }
   
   public void playJumpPost()
   {
      _skaterSource.PlayOneShot(_jumpPost); 
   }
   
   /// <summary>
   /// Stops the skating loop first so only the fall clip is heard.
   /// </summary>
   public void playCaida()
   {
      _skaterSource.Stop();
      _skaterSource.PlayOneShot(_caida); 
   }

   public void playCoin()
   {
      _coinsSource.PlayOneShot(_coin);
      
      _coinTimer = 0.0f;
   }

   public void playPowerup()
   {
      _coinsSource.PlayOneShot(_powerup);
   }
   
   /// <summary>
   /// Volume 0 keeps clips playing silently, so muting mid-clip loses no state.
   /// </summary>
   public void setEnabled(bool pValue)
   {
      if(pValue)
      {
         _coinsSource.volume = 1f;
         _skaterSource.volume = 1f;
      }
      else
      {
         _coinsSource.volume = 0f;
         _skaterSource.volume = 0f;
      }
   }
}
