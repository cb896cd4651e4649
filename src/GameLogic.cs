using UnityEngine;
using System.Collections;
using Data;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UI;

/// <summary>
/// Drives one building session: keeps one hidden block waiting at the spawn point, releases it on
/// tap, then moves the camera up to follow the tower.
/// </summary>
public class GameLogic : MonoBehaviour
{
	// массив ссылок на блоки (запонение в редакторе)
	public Block[]	m_arBlocks01;
	public Block[]	m_arBlocks02;
	public Block[]	m_arBlocks03;
	public Block 	m_endBlock;
	// ссыка для определения точки спавна
	public Transform m_blockSpawn;
	// ссылка на анимацию смещения камеры
	public Transform m_cameraPivot;
	
	// указатель на текущий создаваемый блок
	private Block m_currentBlock;
	// указатель на последний установленный блок
	private Block m_oldBlock;
	// флаг окончания постройки
	private bool m_bEnd;
	public Block OldBlock { get { return m_oldBlock;} }
	public bool IsEnd { get { return m_bEnd; } }
	
	// количество золота в начале сессии
	private int m_iBeginGoldsCount;

	private float m_fOldCamTarget;

	private float m_fMaxHeight = 0;

	private List<Block> m_arAllBlocks = new List<Block>();

	// управляет окончнием "берстройки"
	// обычно вызывается из колбека окончания окружания башни
	public void OnEndBuilding()
	{
		// Only the first call swaps an unplaced block for the end block; later calls just keep
		// m_bEnd set.
		if(m_bEnd == false)
		{
			// неустановленный блок заменяем конечным
			if(m_currentBlock != null)
				if(m_currentBlock.IsPlaced == false)
				{
					Destroy(m_currentBlock.gameObject);
					m_currentBlock = GenBlock(true);
				}
		}
		
		m_bEnd = true;
	}
	
	// применить скилл
	public void CastAbility(EAbilityType eType)
	{
		if(eType == EAbilityType.DESTROY_BLOCK)
		{
			// удаляем текущий блок перед генерацией нового
			if(m_currentBlock != null)
			{
				m_currentBlock.OnAbilityDestroy();
				Destroy(m_currentBlock.gameObject);
			}
			
			// The new block comes 1.3 seconds later, so m_currentBlock stays null until then and
			// taps during that time release nothing.
			StartCoroutine(GenBlockDelay(1.3f));
		}

		if(eType == EAbilityType.FIX_TOWER)
		{
			StartCoroutine(AnimateFixedTower(true));
		}

		if(eType == EAbilityType.SECOND_LIFE)
		{
			// Clearing the end flag lets building go on, and the block generated next is a normal
			// one, not the end block.
			m_bEnd = false;

			// удаляем текущий блок перед генерацией нового
			if(m_currentBlock != null)
			{
				Destroy(m_currentBlock.gameObject);
			}

			m_currentBlock = GenBlock(false);
		}
	
		// The achievement is requested on every ability cast, of any type, while the game service
		// is connected.
		if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			UM_GameServiceManager.Instance.UnlockAchievement("achievement_the_magician");
		}
	}

	// генерация блока через время
	private IEnumerator GenBlockDelay(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		m_currentBlock = GenBlock();
	}
	
	// Use this for initialization
	void Start()
	{
		m_iBeginGoldsCount = Game.Instance.m_iGold.Value;
		// создаем начальный блок
		m_currentBlock = GenBlock();
		// Tower hp starts at zero each session; AnimateTowerView divides by this value.
		Game.Instance.m_iCurrTowerHp.Value = 0;
		Game.Instance.m_onTowerCrushed.AddListener(OnToweCrushed);
		m_fOldCamTarget = m_cameraPivot.position.y;
		m_fMaxHeight = m_cameraPivot.position.y;

		// Runs for the object's whole life, updating m_fMaxHeight every 0.2 seconds.
		StartCoroutine(FindMaxHeightAsynch());
	}
	
	void OnDestroy()
	{
		Game.Instance.m_onTowerCrushed.RemoveListener(OnToweCrushed);
	}
	
	// Update is called once per frame
	void Update()
	{
		if(Game.Instance.InPause)
			return;

		if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.X))
		{
			// проверяем что не нажата кнопка в UI
			if(m_currentBlock != null && EventSystem.current.currentSelectedGameObject == null)
			{
				// вынимаем блок из спавна
				if(m_currentBlock != null)
				{
					m_currentBlock.transform.parent = transform;
					m_currentBlock.SetActive(true);
				}
				
				m_oldBlock = m_currentBlock;
				// Released blocks are tracked so the tallest one can be found for the idle camera.
				m_arAllBlocks.Add(m_oldBlock);
				m_currentBlock = null;

				StartCoroutine(AnimateCameraPos());
			}
		}

		// This starts a new AnimateCameraPosIdle coroutine on every frame the condition holds, not
		// just one.
		if(m_fOldCamTarget > m_fMaxHeight)
			StartCoroutine(AnimateCameraPosIdle());
	}

	// сработает при разрушении башни
	private void OnToweCrushed(Block end)
	{
		OnEndBuilding();
	}
	
	// создает блок и направляет его в спавн
	private Block GenBlock(bool bEnd = false)
	{
		Block[] arBlocks = m_arBlocks01;

		// Tower level picks the block set: below 1 uses set 01, 1 to 3 uses set 02, above 3 uses
		// set 03. An empty set makes the array index fail.
		if (Game.Instance.m_iCurrTowerLvl.Value >= 1)
			arBlocks = m_arBlocks02;

		if (Game.Instance.m_iCurrTowerLvl.Value > 3)
			arBlocks = m_arBlocks03;

		int iIndex = Random.Range(0, arBlocks.Length);
		
		Block res = null;
		
		if(bEnd)
			res = Instantiate(m_endBlock);
		else
			res = Instantiate(arBlocks[iIndex]);
		
		// выставляем его невидимым
		res.SetActive(false);
		res.transform.parent = m_blockSpawn;
		res.transform.localPosition = Vector3.zero;
		return res;
	}

	// нажодит самую высокую точку в блоках башни
	// каждые 0.2 секунды
	IEnumerator FindMaxHeightAsynch()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.2f);
			
			// Used as a floor value; m_fMaxHeight only changes when at least one block is tracked.
			float fMax = -1000;
			foreach(Block it in m_arAllBlocks)
			{
				if(fMax < it.transform.position.y)
					fMax = it.transform.position.y;
			}

			if(m_arAllBlocks.Count > 0)
				m_fMaxHeight = fMax;

			// ограничиваем список последними 50 блоками
			if(m_arAllBlocks.Count > 50)
			{
				m_arAllBlocks.RemoveAt(0);
			}


		}

	}

	// на относительно малых скоростях камера может упускать основание башни
	IEnumerator AnimateCameraPosIdle()
	{
		while(true)
		{
			yield return null;

			// время пришло, чистим корутину
			if(m_bActiveAnimaCamera == true)
				break;

			Vector3 vStartPos = m_cameraPivot.position;
			float fStartTime = Time.time;
			while(true)
			{
				// -4.65 is the lowest camera height used here; 1e9 leaves no upper limit in
				// practice.
				float fNewTarget = Mathf.Clamp(m_fMaxHeight, -4.65f, 1e9f);
				Vector3 vTargetPos = new Vector3(m_cameraPivot.position.x, fNewTarget, m_cameraPivot.position.z);
				float progress = (Time.time - fStartTime) / 0.5f;
				Vector3 vNewPos = Vector3.Lerp(vStartPos, vTargetPos, Mathf.Clamp(progress, 0, 1));
				
				m_cameraPivot.position = vNewPos;
				m_fOldCamTarget = vNewPos.y;

				if(progress > 1)
					break;

				if(m_bActiveAnimaCamera == true)
					break;

				yield return null;
			}
		}
	}

	bool m_bActiveAnimaCamera = false;

	// анимируем перемещение по оси Y, высоты базового объекта
	IEnumerator AnimateCameraPos()
	{
		// Tells idle camera loops to stop. StopCoroutine by name only stops coroutines that were
		// started by name, so the flag does the real work.
		m_bActiveAnimaCamera = true;

		StopCoroutine("AnimateCameraPosIdle");

		// часть послденего блока не анимируем
		if(m_oldBlock.m_bIsFinal == false)
		{
			// Gives the released block time to fall and settle before the camera reads its height.
			yield return new WaitForSeconds(0.5f);
			
			Vector3 vStartPos = m_cameraPivot.position;

			float fStartTime = Time.time;
			while(true)
			{
				float fNewTarget = Mathf.Clamp(m_oldBlock.transform.position.y, -4.65f, 1e9f);

				// не двигаем камеру ниже предыдущего блока анимнированного
				if(fNewTarget < m_fOldCamTarget)
					fNewTarget = m_fOldCamTarget;

				Vector3 vTargetPos = new Vector3(m_cameraPivot.position.x, fNewTarget, m_cameraPivot.position.z);
				float progress = (Time.time - fStartTime) / 0.5f;
				// Breaks before the last lerp, so the exact target is set after the loop.
				if(progress > 1)
					break;
				Vector3 vNewPos = Vector3.Lerp(vStartPos, vTargetPos, progress);
				
				m_cameraPivot.position = vNewPos;
				yield return null;
			}

			float fNewTargetFinal = Mathf.Clamp(m_oldBlock.transform.position.y, -4.65f, 1e9f);
			
			// не двигаем камеру ниже предыдущего блока анимнированного
			if(fNewTargetFinal < m_fOldCamTarget)
				fNewTargetFinal = m_fOldCamTarget;
			
			Vector3 vFinalPos = new Vector3(m_cameraPivot.position.x, fNewTargetFinal, m_cameraPivot.position.z);
			m_fOldCamTarget = fNewTargetFinal;
			m_cameraPivot.position = vFinalPos;
			
			// анимация закончилась
			// создать при необходимости новый блок
			m_currentBlock = GenBlock(m_bEnd);
		}
		else
		{
			yield return new WaitForSeconds(1.5f);

			Game.Instance.m_onTowerSuccess.Invoke(m_oldBlock);

			StartCoroutine(AnimateTowerView());
		}

		m_bActiveAnimaCamera = false;
	}

	// анимация по починке башни
	// после захвата башни и починки за златые
	public IEnumerator AnimateFixedTower(bool bRestAbilityUse = false)
	{
		yield return null;

		// отключаем динамику у всех дефолтных блоков
		List<Block> arBlocks = new List<Block>();
		foreach(Transform it in transform)
		{
			if(it.GetComponent<Block>().IsKinematic == false && it.GetComponent<Block>().IsPlaced == true) 
				arBlocks.Add(it.GetComponent<Block>());

		}

		foreach(Block it in arBlocks)
		{
			if(bRestAbilityUse)
			{
				it.OnAbilityRest();
			}
			else
			{
				it.SetKinematic();
			}

		}
	}

	// легкое колыхание камеры при поьеде
	IEnumerator AnimateTowerView()
	{
		Vector3 vStartPos = m_cameraPivot.position;
		
		float fStartTime = Time.time;
		// Never ends by itself; it keeps running until the object is destroyed.
		while(true)
		{
			// PingPong over [0, hp], divided by 5% of hp, gives progress from 0 to 20. Lerp clamps
			// it to 1, so the camera stays at -4.65 most of the time. With hp 0 the division gives
			// NaN.
			float progress = Mathf.PingPong((Time.time-fStartTime), Game.Instance.m_iCurrTowerHp.Value) / (Game.Instance.m_iCurrTowerHp.Value*0.05f);
			Vector3 vTargetPos = new Vector3(m_cameraPivot.position.x, -4.65f, m_cameraPivot.position.z);
			Vector3 vNewPos = Vector3.Lerp(vStartPos, vTargetPos, progress);
			m_cameraPivot.position = vNewPos;
			yield return null;
		}
	}
}
