using UnityEngine;

//위치와 회전정보를 한번에 관리하기 위해 만든 구조체
public struct Pose
{
    public float x;
    public float y;
    public float angle;
    public Pose (float x, float y, float angle)
    {
        this.x = x;
        this.y = y;
        this.angle = angle;
    }
}

public class car_movement : MonoBehaviour
{

    public float gap;               //차가 좌회전할때 반지름을 조절하기 위해 사용하는 변수
    Pose tq = new Pose(0,0,0);  //차의 소환 위치와 회전값
    GameObject car;         //위 설명한 이유와 조금 관계가있는데 spawn point가 겹쳐서 따로 가는건 상관 없으나 차의 표현과 차의 위치(콜라이더 포함)가 따로 작용하기 때문에 
    //콜라이더가 겹처도 차간 거리가 벌어지지 않게 하기 위하여 car 오브젝트의 자식으로 차의 형태를 넣었다.

    [HideInInspector]
    public bool isStop;             //trafic light 오브젝트가 차를 멈추게 한다.

    int turn_count;                 //Random 함수로 좌회전,우회전,직진중 하나를 선택하여 차가 소환되며 차가 좌회전할때 turn_count 가 증가하고 일정 횟수 이상일때 종료점에 도달하였다면 차가 종료점 위치로 이동한다.
    float time_car;                  //head car 다음차가 지나갈때 걸린 시간을 축적하여 TPM 계산에 사용하는 변수
    bool do_left;                    //좌회전을 수행중일때 방해 없이 수행되도록 trigger 의 영향을 무시하는 변수.

    bool finish;                    //차가 종료지점에 도착하였을때 true로 전환되며 차가 종료지점의 회전 값과 위치를 받아, 회전된 상태로 도달하도록 도착 후 부터는 트리거를 무시한다.

    bool isCircle;
    int pos;
    float Nspeed;                   //현재 속도
    GameObject left;                //좌회전의 회전 중심 오브젝트
    Manege_code mcode;
    void Awake () //차의 시작세부 설정
    {
        car = GameObject.Find ("car"); //collider 의 영역이 겹처도 차간 거리가 벌어지지 않게 하기 위하여 car와 align의 부모 자식 관계를 모델을 만들기위해 car 로 관리한다.
        transform.parent = car.transform;
        mcode =  GameObject.Find ("ProgramManeger").GetComponent<Manege_code>(); //Manege_Code 를 받아온다.

        left = GameObject.FindWithTag ("turn_left"); //좌회전 수행시 spawn point가 정확하게 도로를 따라 진행하게 하기위해서 회전 중심인 left 오브젝트를 서치한다.

        isStop = false;                                               //첫 위치에 차가 시작될때는 일단 주행하는 것으로 설정한다.

        // Random.Range with ints excludes the upper bound, so pos is 1 to 4, which matches the
        // CanSpawn arrays of length 5 where index 0 is never used.
        pos = Random.Range (1, 5);                               // 각 위치 별로 spawnpoint 앞쪽에 검사하는 오브젝트를 배치 하고 위치가 true 라면 해당 위치에서 자동차가 생성되며
        //false 라면 오브젝트가 파괴된다.

        //clover 교차로에 도착하였을때 각 trigger에서 검사된다.
        if (mcode.CanSpawnC [pos] == false && mcode.isCircle == false)
        {
            // Destroy only takes effect at the end of the frame, so the rest of Awake still runs
            // and positions this car before it is removed.
            Destroy (gameObject);
        }

        if (mcode.CanSpawnR [pos] == false && mcode.isCircle == true) //x축 회전 교차로의 경우 차가 진행하는 축(y) 값에 스폰하지않으며 밀려나게 되거나
        {
            Destroy (gameObject);
        }
        // 반대로 경로 동선에서 벗어나게 되는 현상을 방지하기 위해 gap 변수를 할당해서 위치를 조정한다.
        // 좌회전시 gap을 기준으로 반지름의 길이가 결정된다.
        float temp = 0f;
        // The gap offset is added to x for every approach, only on the roundabout; on the
        // light-controlled crossing temp stays 0.
        if (mcode.isCircle == true)
        {
            temp = gap;
        }

        time_car = Time.time;                   //tmp 계산 목적으로 차 소환시 시작 되는 시간을 기록한다.
        isCircle = mcode.isCircle;              //manege_code에서 isCircle(현재 clover)값을 받아온다.

        switch (pos)                            //각위치별 세부설정
        {
            case 1:

                tq = new Pose (0.28f + temp, -17f, 0); //tq에 차량의 위치와 회전값을 구조체로 배정한다.
                                                     //case 1 의경우 N교차로의 최아래쪽 에서 차량이 형성되며 티 때문에 temp의 반대의 경우의 값을 
                                                     //더해줄 필요가 없어 temp 값을 더해준다.

                break;
            case 2:
                tq = new Pose (-0.28f + temp, 17, 180); //case 2 의경우 N교차로의 최위쪽 에서 차량이 형성되며 티 때문에 temp의 반대의 경우의 값을 
                                                      //더해줄 필요가 없어 temp 값을 더해준다.
                break;
            case 3:
                tq = new Pose (-17 + temp, -0.28f, -90); //case 3 교차로 왼쪽에서 차량이 형성된다.
                break;
            case 4:
                tq = new Pose (17 + temp, 0.28f, 90); //case 4 교차로 오른쪽에서 차량이 형성된다.
                break;

        }

        transform.position = new Vector2 (tq.x, tq.y);  //차의 위치를 tq 구조체에 저장되어 있던 위치로 할당
        transform.eulerAngles = new Vector3 (0, 0, tq.angle); //차의 회전값을 tq 구조체에 저장되어있던 회전값으로 할당.

    }

    void FixedUpdate () //이동 코드
    {
        Nspeed += mcode.accel * Time.deltaTime; //자동차가 서서히 가속되도록 계산 하는 구간이다.
        if (Nspeed > mcode.speed) //speed 보다 빨라지는 경우 speed 값으로 고정해 정해진 속도만큼 가도록한다.
        {
            Nspeed = mcode.speed;
        }
        //차를 멈추게할땐 Nspeed 를 0으로 설정하여 멈추며 speed 와accel 의 변화는 멈춘 상태에서 단순히 저장해둔다.
        if (isStop)
        {
            Nspeed = 0;
        }
        if (isStop == false) //isStop 이 거짓일때는 정상적으로 움직이게 한다.
        {
            transform.position += transform.up * Nspeed * Time.deltaTime;
        }
        // This runs after the straight move in the same step, so the car advances along its old
        // heading first and is then re-aimed at the turn centre.
        if (do_left)
        { //do_left 가 true 인 코드.			
            //do_left 가 true 인경우 좌회전이 실행되며  transform.up 이 아닌 left 오브젝트의 위치를 바라보게 된다.

            Vector3 differenceOfVector = left.transform.position - transform.position;
            float differenceAngle = Mathf.Atan2 (differenceOfVector.y, differenceOfVector.x) * Mathf.Rad2Deg; //위치 차이를 구한다.
            transform.rotation = Quaternion.AngleAxis (differenceAngle, Vector3.forward); //위치 차이를 각도로 바꾸어 오일러각에 할당한다.
            // The Atan2 angle points the car's right axis at the turn centre; adding 181 degrees
            // turns it so the car moves around the centre rather than toward it, and the extra
            // degree pulls it slightly inward on every step.
            transform.eulerAngles += new Vector3 (0, 0, 181); //이때 Z 축 회전값이 179도이기 때문에 카메라가 정면을 바라보기 위해선 
            //180도를 더해야 하나 1도는 보정치로 작용해 더해주었다.
            //좌회전 할때 이런 회전 값이 필요한 이유는 만약 회전을 하지 않고 무조건 left 를 바라보게 한다면 처음 회전 하기 전에 도로를 따라
            //가지 않을 것이고 회전전 회전을 하여 스폰되는 모습 또한 볼 수 없을 것이다.
        }
        //3번이상 좌회전을 한다면 
        if (turn_count >= 3)
        {
            do_left = false;
        }

        // While finish is set, the heading is forced back to the spawn angle on every step, which
        // overrides any rotation from a turn_right trigger.
        if (finish == true) //종료 조건이 충족 됬다면 차의 회전값을 tq 구조체에 저장되어 있던 값으로 할당하게 된다.
        {
            transform.eulerAngles = new Vector3 (0, 0, tq.angle); //회전도 가능한 즉시 할당한다
        }
    }

    //Rflag 를 사용하는 이유
    // 라운드 어바웃 교차로에서 N tpm이 증가하지 않는 현상을 방지하기 때문이다.
    //Rflag 들은 좌회전하는 차가 교차로에서 나갈때에 차의 좌회전수가 3번 이상인지 여부를 판단하기 위해 배치했다.
    void OnTriggerEnter2D (Collider2D other) //Rflag trigger 를 체크하여 turn_count 를 증가시킨다.
    {
        if (other.tag == "Rflag")
        {
            turn_count++;
        }
        // This uses the count already incremented above, so the third Rflag hit is the one that
        // snaps the car into its exit lane.
        if (other.tag == "Rflag" && turn_count >= 3) //정상적으로 3번 이상 좌회전한 경우
        {
            if (pos <= 2) //pos 1 .2 는 y축으로 움직인다.
            {
                transform.position = new Vector2 (tq.x, transform.position.y);

                if (pos == 1) //차의 앞축과 intercection 지점의 안쪽 교차로 간 거리가 같아 질때 까지 앞으로 가게 한다.
                {
                    transform.position = new Vector2 (transform.position.x, mcode.round_gap); //빼는값이 아닌 해당 간격에 판정지점까지의 절반이 더해진다.
                }
                else
                {
                    transform.position = new Vector2 (transform.position.x, -mcode.round_gap);
                }
            }
            else // pos 3 .4 는 x 축으로 움직인다.
            {
                transform.position = new Vector2 (transform.position.x, tq.y);
                if (pos == 3) //차의 앞축과 intercection 지점의 안쪽 교차로 간 거리가 같아 질때 까지 앞으로 가게 한다.
                {
                    // Approaches 3 and 4 exit around x = 40, presumably the roundabout's centre
                    // line, offset by round_gap to the side.
                    transform.position = new Vector2 (40 + mcode.round_gap, transform.position.y);
                }
                else
                {
                    transform.position = new Vector2 (40 - mcode.round_gap, transform.position.y);
                }
            }
            finish = true; //올바르게 3번 이상 좌회전하여 종료지점에 도달하였는지를 finish 변수에 넣는다.
            transform.eulerAngles = new Vector3 (0, 0, tq.angle); //회전이 가능한 경우 회전 값을 tq 구조체의 각도로 할당 하여 완벽하게 맞게 조정한다.
        }

        // This runs after the exit snap, so an approach 1 or 3 car restarts from zero speed and
        // accelerates again at every Rflag, including the one it exits on.
        if (other.tag == "Rflag") //교차로 안에서 우회전하는 현상을 방지한다.
        {
            if (pos == 1 || pos == 3)
            {
                Nspeed = 0;
            }
        }
    }
	
	void OnTriggerStay2D(Collider2D other)	//차의 트리거를 검사한다.
	{
		if (other.tag == "stop_trigger") //차가 정지선에 도달하여 isSTop을 true를 전환한다.
		{
			isStop = true;
		}
		if (other.tag == "turn_right") //우회전 판정
		{

			Vector3 differenceOfVector = other.transform.position - transform.position; //우회전 판정에 들어온 경우 라운드어바웃 교차로로 
			//들어서는 도로가 역방향이기 때문에 차의 트랜스폼의 up이 아닌 도로에 위치한 빈 오브젝트의 위치를 바라보게 하여 도로를 따라 주행하게 한다.
			float differenceAngle = Mathf.Atan2 (differenceOfVector.y, differenceOfVector.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis (differenceAngle, Vector3.forward);
			// This is the same aiming as the left turn but subtracts 181 degrees, which is the
			// left turn's heading less 2 degrees: the car circles this trigger's object the same
			// way, and the missing degree pushes it slightly outward on every step.
			transform.eulerAngles -= new Vector3 (0, 0, 181); //이때 Z 축 회전값이 179도이기 때문에 카메라가 정면을 바라보기 위해선 
			//180도를 빼야 한다.
			//좌회전 할때 이런 회전 값이 필요한 이유는 만약 회전을 하지 않고 무조건 left 를 바라보게 한다면 처음 회전 한 후 도로를 따라
			// 가지 않을 것이고 회전후 희전을 하여 소멸되는 모습 또한 볼 수 없을 것이다.

		}
		// The left turn is cancelled only while the car is inside a turn_left trigger; leaving the
		// trigger with fewer than three Rflag hits turns it back on.
		if (other.tag == "turn_left")
		{
			do_left = false;
		}



	}
	void OnTriggerExit2D(Collider2D other) //차의 트리거를 검사한다.
	{
		if (other.tag == "stop_trigger") //차가 정지선 트리거에서 벗어나 isStop을 거짓으로 전환한다.
		{
			isStop = false;
		}
		if (other.tag == "render_zone") //차량 수명 종료 판정 트리거에 들어온경우 head car 다음으로 지나간 자동차가 지나가는 
		//시간을 축적하여 tpm 연산을 하며 차량 수명을 종료한다.
		{
			Destroy (gameObject);
			// The passage is counted and its time is added to the junction the car was spawned at,
			// since isCircle was copied from the manager in Awake.
			mcode.CarrPass (isCircle);
			mcode.AddCarTime (Time.time - time_car, isCircle);
		}

		if (other.tag == "turn_left" && turn_count <= 2) //좌회전 3회 미만의 경우 좌회전중으로 인식하며 rflag 가 붙은 prefab에 
		//의해 즉시 turn_count가 증가하므로 우회전이 아닌 좌회전중으로 인식한다.
		{
			do_left = true;
		}


	} //우회전,좌회전을 나누는 이유는 우회전 판정에 들어온 경우 라운드어바웃 교차로로 들어서는 도로가 역방향이기 때문에 차의 트랜스폼의 up이 아닌 도로에 
	//위치한 빈 오브젝트의 위치를 바라보게 하여 도로를 따라 주행하게 한다.

}
