/*
 * Shows a frames-per-second figure on screen, worked out from the system clock in windows of at
 * least one second.
 */
using UnityEngine;
using System;


public class ShowFps : MonoBehaviour
{
 
    # region 计算FPS

    private long mFrameCount = 0;
    private long mLastFrameTime = 0;
    private static long mLastFps = 0;
 
    void Start()
    {
        
    }
     
    void Update()
    {
        UpdateTick();
    }
    
    // 屏幕打印FPS
    void OnGUI()
    {
        GUI.Label(new Rect(50, 32, 64, 24), "fps: " + mLastFps);
    }
     
    void UpdateTick()
    {
        mFrameCount++;
        long curTime = TickToMilliSec(DateTime.Now.Ticks);
         
        // 当前时间值
        if (mLastFrameTime == 0)
        {
            // On the first frame the window starts now, so the first figure comes out about a
            // second later.
            mLastFrameTime = TickToMilliSec(DateTime.Now.Ticks);
        }
 
        // TIME大于1s
        if (curTime - mLastFrameTime >= 1000)
        {
             
            // Frames divided by elapsed seconds, truncated; for example 58 frames over 1040 ms
            // gives 58/1.04 ≈ 55.8, shown as 55.
            long fps = (long)(mFrameCount * 1.0f / ((curTime - mLastFrameTime) / 1000.0f));
             
            // 把FPS赋值
            mLastFps = fps;
            mFrameCount = 0;
            mLastFrameTime = curTime;
        }
    }
     
    // 把系统TICK换算为毫秒
    public long TickToMilliSec(long tick)
    {
        // DateTime ticks are 100 ns each, so 10,000 ticks make one millisecond.
        return tick / 10000;
    }
     
    #endregion
}
