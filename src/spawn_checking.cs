using UnityEngine;

public class spawn_checking : MonoBehaviour {

	public bool is_Round;	//Round 교차로를 체크 하면 true, 아니면 false
	public int index;		//program code에서 배열을 사용할때 lock에 걸리는 것을 방지하기 위해서 배치한 빈 데이터값을 원본 code에 index 값에 할당.
	Manege_code mcode;

	void Start () {
		GameObject pm = GameObject.Find("ProgramManeger");
		 mcode = pm.GetComponent<Manege_code>();

	}
	
	void OnTriggerStay2D(Collider2D other)	//trigger 내부에 머무르고 있는 차량을 검사한다.
	{
		if (other.tag == "car")
		{
			if(is_Round)	//round 교차로를 검사중일때
			{
				// Any car staying in the area blocks spawns at this approach. A single exit clears
				// the block even if other cars are still inside, until their next stay callback
				// sets it again.
				mcode.CanSpawnR[index] = false; 	//round교차로에 차량이 있어서 false
			}else
			{
				mcode.CanSpawnC[index] = false;		//N교차로에 차량이 있어서 false
			}
		}
	}
	void OnTriggerExit2D(Collider2D other) //trigger 내부에 머무르고 있는 차량이 처음 벗어난 시점의 prefab을 검사한다.
	{
		if (other.tag == "car")
		{
			if(is_Round)				//round 교차로를 검사중일때
			{
				mcode.CanSpawnR[index] = true; 	//round교차로에 차량이 없어서 true
			}else
			{
				mcode.CanSpawnC[index] = true;		//N교차로에 차량이 없어서 true
			}
		}
	}
}
