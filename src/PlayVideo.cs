using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class PlayVideo : MonoBehaviour
{
   // 定义VideoPlayer组件
   private VideoPlayer videoPlayer;
   private RawImage rawImage;

   // Start is called before the first frame update
   void Start()
   {
    // 获取VideoPlayer组件
    videoPlayer = GetComponent<VideoPlayer>();
    videoPlayer.isLooping = true;

    rawImage = GetComponent<RawImage>();
   }

   // Update is called once per frame
   void Update()
   {
     // Skip frames where the player has no texture yet, so the RawImage keeps whatever texture it
     // had.
     if(videoPlayer.texture == null){
         return;
     }
     rawImage.texture = videoPlayer.texture;
   }
}
