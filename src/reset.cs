using UnityEngine;

public class reset : MonoBehaviour
{
    public GameObject Ccounter;			//Counter 스크립트를 가진 카운팅 영역
    public GameObject Rcounter;			//Counter 스크립트를 가진 카운팅 영역

    public Manege_code mcode;			//ProgramManager 스크립트를 가진 ProgramManager GameObject를 가져옴.

    public void Reset () //리셋 버튼에 의해 수행되는 함수이다.
    {
        Transform [] t = GetComponentsInChildren<Transform> ();	 //자식으로 있는 모든 prefab을 리셋 버튼을 누르는 즉시 파괴한다.
        if (t != null)
        {
            // The loop starts at 1 because GetComponentsInChildren includes this object's own
            // Transform first. Destroying a parent also destroys its children later in the array,
            // and Destroy only takes effect at the end of the frame.
            for (int i = 1; i < t.Length; i++)
            {
                if (t [i] != transform)
                {
                    Destroy (t [i].gameObject);
                }
            }
        }
        Ccounter.GetComponentInParent<Counter> ().Counter_reset ();	//현재 TMP를 재시작한다.
        Rcounter.GetComponentInParent<Counter> ().Counter_reset ();

        // The averages are cleared a moment later, so cars destroyed in this frame, whose exit
        // triggers may still add times, do not leave stale totals.
        Invoke ("Car_reset", 0.01f);
    }
    void Car_reset ()		//TMP 재시작과는 별개로 귀통과 차량의 평균 통과시간연산 재시작한다.
    {
        mcode.Ccar_pass = 0;

        mcode.Rcar_pass = 0;
        mcode.CAll_car_time = 0;
        mcode.RAll_car_time = 0;
    }

}
