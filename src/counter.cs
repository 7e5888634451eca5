using UnityEngine;

using TMPro;

public class Counter : MonoBehaviour
{
    public TMP_Text text;      //TPM을 출력할 TEXT UI요소
    [HideInInspector]		  //해당 지점을 통과중인 자동차의 수
    public int InCarCount;

    float counting_time;  //TPM 계산용 계산 시작지점 시간
    int count_car;       	//통과한 자동차의 수

    bool count_start;	//첫 계산 시작지점을 지나갔는지 여부(true 인 경우 첫 계산지점을 지난 차량)
    void Start ()		//시작함수
    {
        Counter_reset ();	
    }

    void Update ()  //60을 곱한 이유는초당 TMP 이기 때문에 시간(초)으로 나누어도 분당을 초당 변경 하기 위해 60을 곱해줌.
    {
        // Cars are divided by elapsed seconds and multiplied by 60 to give cars per minute. For
        // example, 10 cars in 30 s gives 20. While no time has elapsed since a reset or the first
        // exit, it shows 0.
        text.text = (Time.time > counting_time ? count_car / (Time.time - counting_time) * 60 : 0).ToString ();
    }
		//Reset 버튼 에 의해 수행될 함수
    public void Counter_reset ()
    {
        count_start = false; //재시작에서도 첫 지점에서 차량 기록을 하기 위해 false로 전환하여
        InCarCount = 0;       //trigger에 검사에 관계없이 차의 수가 증가하도록 한다.
        count_car = 0;
        counting_time = Time.time; //TMP 계산을 위해 재시작 시간을 초기화
    }
    void OnTriggerEnter2D (Collider2D other) //컵트롤을 쉽게 하기 위해 InCarCount라는 변수를 만들어 몇대의 차가 카운팅 범위(빨간색 박스) 내에 있는지 판단한다.
    //지역내 처리하는 차량이 충분히 적다면 TMP 조절이 쉬우며 처리량차이 큰 차량(밀집)수에 대처하기 위함이다.
    // 밀집된 차량이 감소될때까지 지역내 차량 수를 모두 증가시킨다.
    {
        if (other.tag == "car")
        {
            InCarCount++;
        }
    }

    void OnTriggerExit2D (Collider2D other)
    {
        if (other.tag == "car")
        {

            // The first car to leave restarts the clock, so the rate is measured only from the
            // first exit onward, and that car is not counted.
            if (!count_start) //첫 번째 카운팅 시작지점에 도달하였는지 Triger를 체크하여 처음 들어온 경우 카운팅 시간 조절 변수 counting_time 을 재초기화 한다.
            {
                count_start = true;     //실행이 한번만 실행되차량감지 트리거에서 차가 차가 최초 범위 밖으로 벗어나면 해당 구문이 다시는 실행되지 않는다.
                counting_time = Time.time;
            }
            else
            {
                count_car++;
            }
            InCarCount--;
        }

    }

}
