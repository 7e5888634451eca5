using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class Manege_code : MonoBehaviour
{
    [HideInInspector]
    public bool[] CanSpawnC = { true, true, true, true, true };	//스폰지점을 판단하는 부분
    [HideInInspector]
    public bool[] CanSpawnR = { true, true, true, true, true };

    public Object car;				//차의 Prefab 파일

    [Header ("GameObject")]
    public GameObject stop_trigger_horizental1;		//교차로의 신호를 처리하는 부분:
    public GameObject stop_trigger_horizental2;		//이중 수평이 1과 2이 있는 이유는 도로가 겹쳤기 때문...
    public GameObject stop_trigger_vertical1;
    public GameObject stop_trigger_vertical2;

    public GameObject[] Round_st;	//클로버 교차로 진입시 강제로 소환을 멈추게 한다.

    public GameObject Counter;			//Counter Script 를 가진 교차로의 TPM 을 카운팅 영역

    [Header ("variable")]
    public float wating_time;							//신호 변경 speed에 따라 신호가 변경되었을때 신호가 완전히 정지된 이후부터는 정상적으로 자동차가 
    //직진할수 있도록 하였으나 신호가 변경 되자마자 시속이 높은 자동차가 갑자기 튀어나오는 문제를 해소하기 위한 대기시간
    public float traffic_per_minute;	//분당 차량수 이 변수를 주기로 spawn된다.
    public float light_time;			//신호 변경 주기 이 변수를 주기로 신호 변경이 이루어지며 대기시간이 추가다.
    public float speed;		//각 중심 eular 각을 바라보는 transform.up 의 방향으로 차가 직진하는 속도
    public float accel;		//차의 가속도,점점 speed에 도달할때 까지 차량의 가속도와 현재 속도를 계산하여 이동하다.
    public float turn_speed;	//라운드 어바웃 주행시 변하는 속도 값이 들어간다. (좌회전,우회전모두)
    public float round_gap; 	// 오브젝트를 밀어 낼 좌, 우,위,아래, 간격값

    public int can_in_car;  //클로버 교차로에서 차량이 이 값 이상이 지나가면 소환을 해제하여 교차로 정체 주기를 해소시킨다.

    [Header ("UI")]
    public Slider lt_slider;	//light time slider
    public TMP_Text lt_number;

    public Slider tpm_slider;	//traffic per minute slider
    public TMP_Text tpm_number;

    public Camera Ccamera;	//Camera change 역할
    public Camera Rcamera;

    public TMP_Text Ccarcounter;	//귀통과 차량의 통과시간 계산 후 평균 표시해줄 UI
    public TMP_Text Rcarcounter;

    [HideInInspector]
    public bool isCircle;			//차량이 프리팹으로 생성될때 차량에게 자신이 클로버 교차로에서 생성됬는지 여부를 판단하게 한다.
    float set_time;			//traffic_per_minute 주기로 자동차를 소환하기 위한 변수
    float light_change;		//교체 주기 에 따라 변경하기 위함 변수

    [HideInInspector]
    public float CAll_car_time;
    [HideInInspector]
    public int Ccar_pass;
    [HideInInspector]
    public float RAll_car_time;
    [HideInInspector]
    public int Rcar_pass;
	
	bool light_vertical;	//신호등.

     bool is_wait;	//신호등.

    BoxCollider2D th1;
    BoxCollider2D th2;
    BoxCollider2D tv1;
    BoxCollider2D tv2;
    BoxCollider2D [] Rst;

    Counter counter;

    void Start ()
    {

        set_time = Time.time;
        // Both timers start at the scene start, so neither the first spawn nor the first light
        // change fires on the first frame.
        light_change = Time.time;			//게임 Scene에 시작될때의 Time.time은 0에 수렴하므로 초기값을 설정해 주지않으면 함수가 바로 실행될 것이다.
        th1 = stop_trigger_horizental1.GetComponent<BoxCollider2D> ();
        th2 = stop_trigger_horizental2.GetComponent<BoxCollider2D> ();
        tv1 = stop_trigger_vertical1.GetComponent<BoxCollider2D> ();
        tv2 = stop_trigger_vertical2.GetComponent<BoxCollider2D> ();
        // At the start the vertical stop lines are as set in the scene and the horizontal ones are
        // off, which matches light_vertical being true.
        th1.enabled = false;	//신호등 colider 의 reset.
        th2.enabled = false;
        light_vertical = true;	//신호등 상태를 초기화한다.(세로모드)

        //pos를 배열을 이용해서 1,2,3,4 식으로 사용하는데 방에서 정의할때 data 번호 0은 이미 파괴된게 아닌 존재하지않는것으로 판별되므로 임으로 5을 만들어 1~4의 인덱스를 부여함.
        Rst = new BoxCollider2D[Round_st.Length];        //교차로 진입시 소환을 강제로 해제하는 Trigger
        for (int i = 0; i < Round_st.Length; i++)			//비활성화 상태로 초기화한다.
        {
            Rst[i] = Round_st[i].GetComponent<BoxCollider2D> ();
            Rst[i].enabled = false;
        }
        counter = Counter.GetComponent<Counter> ();

    }

    void Update ()
    {
        //자동차 생성 구간
        if (Time.time - set_time >= 60 / traffic_per_minute)
        {
            // Each car reads isCircle in its Awake, which runs inside Instantiate, so the flag
            // must be set right before each call.
            isCircle = false;		//N 교차로 차 생성
            Instantiate (car);
            isCircle = true;		//clover 교차로 차 생성
            Instantiate (car);

            set_time = Time.time;	//time reset.
        }
        // 정지선 trigger 를 변경하는 구간.
        //신호등의 Timer가 실제 초의 단위가 되는 시점부터 비활성화된 등 모든 도로가 주행 가능하게 만들어 
        //최대한 정지선이 동적시스템에 간섭하지 않게 유보값 즉 대기값을 할당했다.

        if (is_wait == false && Time.time - light_change >= light_time) //신호변경 시점부터 대기시간 까지 체크하는 부분이다.
        {
            if (light_vertical)		//세로 정지선이 활성화 되었다면 가로 정지선을 활성화 하는 등의 코드, 중복 코드가 아니다.
            {
                th1.enabled = true;
                th2.enabled = true;

            }
            else
            {
                tv1.enabled = true;
                tv2.enabled = true;

            }
            is_wait = true;	//대기 초기화.
            light_change = Time.time; //대기 초기화.
        }
        if (is_wait == true && Time.time - light_change >= wating_time) //차가 멈추는 시간이 끝나면 차를 주행할 수 있게한다. 
        {
            if (light_vertical)
            {
                tv1.enabled = false;
                tv2.enabled = false;
                light_vertical = false;
            }
            else
            {
                th1.enabled = false;
                th2.enabled = false;
                light_vertical = true;

            }
            is_wait = false;
            light_change = Time.time;
        }

        // Clover 교차로 진입시  소환을 강제로 해제하기 위한 코드.

        if (counter.InCarCount >= can_in_car)
        {
            for (int i = 0; i < Rst.Length; i++) //Clover 교차로 진입시 소환을 강제로 해제하는 trigger 활성화
            {
                Rst[i].enabled = true;
                
            }
        }
        else //소환량이 can_in_car 보다 적다면 비활성화한다.
        {
            for (int i = 0; i < Rst.Length; i++)
            {
                Rst[i].enabled = false;
                
            }
        }

        // 통과 차량별 평균 UI 실시간 업데이트 부분.
        Rcarcounter.text = (Rcar_pass > 0 ? RAll_car_time / Rcar_pass : 0).ToString ();
        Ccarcounter.text = (Ccar_pass > 0 ? CAll_car_time / Ccar_pass : 0).ToString ();
    }
    //Slider 의 값을 변수에 할당 해주는 구간.
    public void set_light_time ()
    {
        light_time = lt_slider.value;
        lt_number.text = light_time.ToString ();
    }
    public void set_traffic_per_minute ()
    {
        traffic_per_minute = tpm_slider.value;
        tpm_number.text = traffic_per_minute.ToString ();
    }

    public void Camera_Cange () //두 교차로의 카메라를 전환하는 코드.
    {
        if (Ccamera.enabled)
        {
            Ccamera.enabled = false;
            Rcamera.enabled = true;
        }
        else
        {
            Ccamera.enabled = true;
            Rcamera.enabled = false;
        }
    }
    public void CarrPass (bool circle) //통과한 차량의 수 계산
    {
        if (circle)
        {
            Rcar_pass++;
        }
        else
        {
            Ccar_pass++;
        }
    }
    public void AddCarTime (float t, bool circle) //통과한 각 차량의 통과시간을 축적.
    {
        if (circle)
        {
            RAll_car_time += t;

        }
        else
        {
            CAll_car_time += t;
        }
    }
}
