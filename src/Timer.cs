/*
 * Schedules callbacks on frame time, with no coroutine per task. Once and Loop build a Task and
 * return it as a handle. Adding, cancelling and clearing through the public methods are all
 * deferred to the end of the frame by coroutines. Update runs each due task, removes one-shot
 * tasks, and carries the timing remainder forward for looping ones. OnDisable empties the list at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Timer : MonoBehaviour {
    private readonly List<Task> tasks = new List<Task>();

    /// <summary>
    /// Disabling drops every task already in the list immediately, unlike Clear, which waits until
    /// the end of the frame.
    /// </summary>
    private void OnDisable() {
        tasks.Clear();
    }

    /// <summary>
    /// 执行一次任务
    /// </summary>
    /// <param name="func">回调方法</param>
    /// <param name="delay">延时秒数</param>
    public Task Once(System.Action func, float delay) {
        Task task = new Task() {
            isLoop = false,
            delay = delay,
            crtTime = 0,
            func = func,
        };
        StartCoroutine(AddTask(task));
        return task;
    }

    /// <summary>
    /// 循环执行任务
    /// </summary>
    /// <param name="func">回调方法</param>
    /// <param name="delay">延时秒数</param>
    public Task Loop(System.Action func, float delay) {
        Task task = new Task() {
            isLoop = true,
            delay = delay,
            crtTime = 0,
            func = func,
        };
        StartCoroutine(AddTask(task));
        return task;
    }

    /// <summary>
    /// 取消任务
    /// </summary>
    /// <param name="task"></param>
    public void Cancel(Task task) {
        StartCoroutine(CancelTask(task));
    }

    /// <summary>
    /// 清除所有任务
    /// </summary>
    public void Clear() {
        StartCoroutine(ClearTask());
    }

    private IEnumerator AddTask(Task task) {
        // The list only changes after the frame's Updates have run, so Update's loop never sees a
        // task created during that frame's callbacks.
        yield return new WaitForEndOfFrame();
        tasks.Add(task);
    }

    private IEnumerator CancelTask(Task task) {
        yield return new WaitForEndOfFrame();
        tasks.Remove(task);
    }

    private IEnumerator ClearTask() {
        yield return new WaitForEndOfFrame();
        tasks.Clear();
    }

    private void Update() {
        // Walking backwards lets a one-shot task be removed mid-loop without skipping the next
        // entry.
        for (int i = tasks.Count - 1; i >= 0; --i) {
            Task task = tasks[i];
            // The current frame counts toward the delay. For example, with a delay of 0.5, crtTime
            // 0.4 plus a 0.1 s frame reaches 0.5, so the callback runs.
            if (task.crtTime + Time.deltaTime >= task.delay) {
                task.func();
                if (!task.isLoop) {   // 单次执行时，移除任务
                    tasks.Remove(task);
                    continue;
                } else {   // 循环执行时，更新任务计时器
                    // The overshoot is kept. For example, 0.45 + 0.1 - 0.5 leaves 0.05 toward the
                    // next period, and a looping task fires at most once per frame.
                    task.crtTime = task.crtTime + Time.deltaTime - task.delay;
                }
            } else { 
                task.crtTime += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// A mutable holder whose instance is the handle that Cancel removes by reference.
    /// </summary>
    public class Task {
        public bool isLoop;
        public float delay;
        public System.Action func;
        public float crtTime;
    }
}
