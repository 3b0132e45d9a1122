/*
 * Pairs a Ball with an integer merge count, both given to the constructor.
 */
using UnityEngine;

public class OrderMergeData {

    public Ball ball;

    public int mergeNum;

    public OrderMergeData(Ball m_ball,int m_mergeNum) {
        ball = m_ball;
        mergeNum = m_mergeNum;
    }

    public void ContainsBall()  {
        
    } 
}
