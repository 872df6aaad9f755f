using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the prologue as nine timed parts, 0 to 8, one per entry of partTime. Update decides when a
/// part ends, and setPrologue decides from delTime what appears within a part.
/// </summary>
public class PrologueManager : MonoBehaviour {

    //프롤로그 언어 설정
    public enum PROLOGUE_LANGUAGE
    {
        KR,
        EN,
        CN
    }

    //프롤로그 파트별 지속시간
    private float[] partTime = { 8f, 15f, 12f, 8f, 13f, 11f, 7f, 6f, 5f };
    //1.원작자입니다.      2.루타할로스경       3.독자여러분
    //4.꿈은 언제나 내 안에 있다고 했다.

    //5.그리스도라 자칭하는 어느 죄수가:   6.나의 학과목은 악몽입니다.    7.초몽환이 하사한 것이다.     8.꿈꾸는 소녀의꿈꾸는 공간에 오신 것을환영합니다.9.꿈속에서는 능력을 느끼지 못할테니 이벤트 고유의 배경으로 바꾸어 드리겠습니다.

    public int proTurn;                                     //현재 재생중인 프롤로그의 파트 번호(0~8)
    /// <summary>
    /// Set when the part's fade-out starts so it runs once; cleared in each part's first branch.
    /// </summary>
    public bool checkTurn;                                  //프롤로그 파트의 지속시간이 지났는지 아닌지를 판단하는 bool값 변수
    /// <summary>
    /// Written by both Update, which adds frame time, and setPrologue, which resets it to 0 at each
    /// part start.
    /// </summary>
    public float delTime;                                   //타임 딜레이 float값 변수

    /// <summary>
    /// Every element must be assigned, since Start and the fade-out loops call into each one
    /// without a null check. Parts use these ranges: 0: 0–2, 1: 3–7, 2: 8–11, 3: 14–16, 4: 12–13,
    /// 5: 17–21, 6: 22–25, 7: 26–27, 8: 28–32.
    /// </summary>
    public GameObject[] _object = new GameObject[33];       //프롤로그에 쓰이는 오브젝트 배열

    private List<string> caption = new List<string>();      //프롤로그 대사 리스트
    private int captionCount;                               //프롤로그 출력중인 대사 인덱스 번호

    /// <summary>
    /// Shake step for object 12 in part 4, which moves by this step every frame from 0.5 to 3 s.
    /// The step flips to ±0.008 when local x leaves -10..10 and to ±0.004 when local y leaves
    /// -6..9. It is added to the world position while the bounds read localPosition. Because it is
    /// added per frame, the distance covered depends on frame rate.
    /// </summary>
    private float rand_x;                                   //프롤로그 파트 4에서 사용되는 오브젝트(4-3)의 x방향값
    private float rand_y;                                   //프롤로그 파트 4에서 사용되는 오브젝트(4-3)의 y방향값

    public AudioClip soundEffectClip;                       //프롤로그 파트 4에서 사용되는 오브젝트(4-3)의 clip값
    public AudioSource audioSource;                         //프롤로그 파트 4에서 사용되는 오브젝트(4-3)의 source값

    private Coroutine coroutine;                            //현재 출력되고있는 코루틴

    /// <summary>
    /// The default enum value is KR (0), which is used if copyCaption is never called.
    /// </summary>
    private PROLOGUE_LANGUAGE languageType;                 //프롤로그 언어 설정을 위한 변수

    private void Start()
    {
        // StartCoroutine runs setPrologue up to its first yield right here. So the starting part's
        // first objects are already switched on, and any Label_Effect it starts has already read
        // its label, before the captions below are written.
        coroutine = StartCoroutine(setPrologue(proTurn));
        rand_x = 0.01f;
        rand_y = 0.008f;

        // Captions are handed out in array order to every element whose root object has a UILabel,
        // inactive ones included; child labels are not counted.
        for (int i = 0; i < _object.Length; i++)
        {
            if (_object[i].transform.GetComponent<UILabel>() != null)
            {
                // copyCaption must have run before this. caption needs at least as many entries as
                // there are such elements, or the indexer throws ArgumentOutOfRangeException.
                _object[i].transform.GetComponent<UILabel>().text = caption[captionCount];
                captionCount++;
            }
        }
    }

    private void Update()
    {
        delTime += Time.deltaTime;                                                      //딜레이 카운트

        // Fade-out starts at partTime and lasts 1 s, then 0.5 s of black follows before the
        // switch. Example for part 0: fade from 8 to 9 s, next part at 9.5 s.
        if (delTime >= partTime[proTurn] + 1.5f)                                        //딜레이 카운트 현재 파트 지속시간 + 1.5초를 넘겼다면? (파트가 바뀔 때 1.5초간 암전 후에 파트가 바뀐다)
        {
            // The last part never advances; it ends the prologue through onSkip instead.
            if (proTurn < partTime.Length - 1)                                          //지금 출력중인 파트가 파트의 마지막 번호가 아니라면?
            {
                // Without this stop, the old part's coroutine would keep running. It would find
                // its first object switched off by Active_false and rerun its start branch,
                // resetting delTime every frame.
                StopCoroutine(coroutine);                                               //현재 파트의 코루틴을 멈추고
                // Active_false runs before StartCoroutine because StartCoroutine executes the new
                // part's first step at once. In the other order the new part's objects would be
                // switched off right after being switched on.
                Active_false();                                                         //현재 파트의 모든 오브젝트를 비활성화
                proTurn++;                                                              //현재 파트 번호 1 증가
                coroutine = StartCoroutine(setPrologue(proTurn));                       //현재 파트 번호의 새로운 코루틴 초기화 및 시작
            }
            else                                                                        //지금 출력중인 파트가 파트의 마지막 번호라면?
                onSkip();                                                               //프롤로그 건너뛰기
        }
    }

    //프롤로그 건너뛰기 함수. 프롤로그 기록 후 다음 씬으로 넘어간다.
    public void onSkip()
    {
        // Records the prologue under the key "Prologue_check" with value 2 before the scene change
        // is requested.
        PlayerPrefs.SetInt("Prologue_check", 2);                                   //프롤로그 기록.
        gameObject.transform.FindChild("OutGameCursor").FindChild("Sprite").gameObject.SetActive(true);
        // GameObject.Find only finds active objects with the exact name, so both objects must be
        // active in the scene when this runs.
        GameObject.Find("LoadingCircleUI(Clone)").transform.FindChild("Panel").gameObject.SetActive(false);
        GameObject.Find("1-UI Root (2D)").transform.GetComponent<IntroManager>().NextSceneChagne();
    }

    //프롤로그 코루틴
    IEnumerator setPrologue(int num)
    {
        // Runs until StopCoroutine in Update ends it. Each frame at most one branch of the current
        // part's else-if chain runs, so an earlier branch wins over a later one whose time
        // overlaps. The first branch is the part's start: it runs only while the part's first
        // object is inactive, so that object must stay active for the whole part.
        while (true)
        {
            // Case 4 is written before case 3; order in a switch has no effect. Object indices do
            // not follow part numbers: part 4 uses objects 12 and 13, part 3 uses 14 to 16.
            switch (num)
            {
                //대사: {원작자입니다.}
                case 0:
                    //오브젝트 활성화
                    if (!_object[0].activeSelf)
                    {
                        // From here delTime counts from the start of this part; Update compares it
                        // against partTime plus 1.5 s.
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        _object[0].SetActive(true);                                 //원작자
                        fadeIn(_object[0], 1.0f);                                   //~입니다.에 페이드 인
                    }

                    //대사 출력
                    else if (!_object[1].activeSelf && delTime >= 1.5f)             //오브젝트가 비활성화 된 상태이고  타임 딜레이가 1.5초가 넘는다면?          
                    {
                        _object[1].SetActive(true);                                 //~입니다.가 딜레이를 두고 스킵방식으로 출력
                        StartCoroutine(Label_Effect(_object[1], 0.18f, false, 0, 0));
                    }
                    else if (!_object[2].activeSelf && delTime >= 5f)                            //오브젝트가 비활성화 된 상태이고  타임 딜레이가 5초가 넘는다면?
                    {
                        _object[2].SetActive(true);
                        // For EN the root label's text is copied into the child "-1" label and the
                        // root label is disabled, so the text shows on the child; for other
                        // languages the child is hidden. The child must exist under that exact
                        // name, or FindChild returns null.
                        if (languageType == PROLOGUE_LANGUAGE.EN)
                        {
                            _object[2].transform.FindChild(_object[2].name + "-1").GetComponent<UILabel>().text = _object[2].transform.GetComponent<UILabel>().text;
                            _object[2].transform.GetComponent<UILabel>().enabled = false;
                        }
                        else
                            _object[2].transform.FindChild(_object[2].name + "-1").gameObject.SetActive(false);
                        fadeIn(_object[2], 3.0f);
                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        // Every element active at this point needs a TweenAlpha, including ones
                        // never faded in. fadeOut starts from alpha 1, so an element still fading
                        // in jumps to full alpha before fading out.
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                      //모든 오브젝트 페이드아웃
                        // Set so the fade-out starts only once per part; the next part's first
                        // branch clears it again.
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;

                //대사: {루타할로스 경}
                case 1:
                    //오브젝트 활성화
                    if (!_object[3].activeSelf)
                    {
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        _object[3].SetActive(true);                                 //루타할로스
                        _object[4].SetActive(true);                                 //경
                        fadeIn(_object[3], 3.0f);                                   //루타할로스를 페이드 인
                        if (languageType == PROLOGUE_LANGUAGE.EN)
                            StartCoroutine(Label_Effect(_object[4], 0.05f, false, 0, 0));   //경은 딜레이를 두고 스킵방식으로 출력
                        else
                            StartCoroutine(Label_Effect(_object[4], 0.1f, false, 0, 0));
                    }

                    //대사 출력
                    else if (!_object[5].activeSelf && delTime >= 5)                             //루타할로스를 출력하고 타임 딜레이가 5초가 넘는다면?    
                    {
                        _object[5].SetActive(true);                                             //다음 대사부터 시작: {독자여러분}
                        if (languageType == PROLOGUE_LANGUAGE.EN)
                            StartCoroutine(Label_Effect(_object[5], 0.05f, false, 0, 0));                //독자여러분은 0.05f의 줄 출력 간격을 두고 스킵방식으로 출력
                        else
                            StartCoroutine(Label_Effect(_object[5], 0.1f, false, 0, 0));
                    }
                    else if (!_object[6].activeSelf && delTime >= 8f)                            //오브젝트가 비활성화 된 상태이고  타임 딜레이가 8초가 넘는다면?
                    {
                        _object[6].SetActive(true);                                 //플레이어 이름
                        _object[7].SetActive(true);                                 //꿈은어제보다나쁘고내일보다는좋습니다.
                        fadeIn(_object[6], 3.0f);                                   //플레이어 이름을 페이드 인
                        if (languageType == PROLOGUE_LANGUAGE.EN)
                            StartCoroutine(Label_Effect(_object[7], 0.05f, false, 0, 0));                 //꿈은어제보다나쁘고내일보다는좋습니다.는 0.05f의 줄 출력 간격을 두고 출력
                        else
                            StartCoroutine(Label_Effect(_object[7], 0.1f, false, 0, 0));
                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                 //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                      //모든 오브젝트 페이드아웃
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;

                //대사: {그리스도라 자칭하는 어느 죄수 / 나의 학과목은 악몽입니다. / 초몽환이 하사한거다.}
                case 2:
                    //오브젝트 활성화 또는 초기화
                    if (!_object[8].activeSelf)
                    {
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        _object[8].SetActive(true);                                 //초몽환이 부터 시작. 다음 대사부터 시작{그리스도라 자칭하는 어느 조잉
                    }

                    //대사 출력
                    else if (!_object[9].activeSelf && delTime >= 0.5f)              //오브젝트가 비활성화 된 상태이고  타임 딜레이가 0.5초가 넘는다면?
                    {
                        _object[9].SetActive(true);                                 //다음 대사부터 시작: {그리스도라 자칭하는 어느 죄수가} 
                        // Color start and length differ per language because they count characters
                        // of the label text. KR colors 5 characters from index 12, CN colors 4
                        // from index 7, and EN colors none.
                        if (languageType == PROLOGUE_LANGUAGE.EN)
                            StartCoroutine(Label_Effect(_object[9], 0.03f, false, 0, 0));                //어느 죄수가는 딜레이를 두고 출력 
                        else if (languageType == PROLOGUE_LANGUAGE.CN)
                            StartCoroutine(Label_Effect(_object[9], 0.05f, true, 7, 4));
                        else
                            StartCoroutine(Label_Effect(_object[9], 0.05f, true, 12, 5));
                    }
                    else if (!_object[10].activeSelf && delTime >= 5f)                            //타임 딜레이가 5초가 지났다면?
                    {
                        _object[10].SetActive(true);                                            //다음 대사부터 시작: {나의 학과목은 악몽입니다.} 
                        _object[11].SetActive(true);

                        fadeIn(_object[10], 3.0f);                                              //나의 어쩌구를 페이드 인
                        // Object 8 needs a child named exactly "7-1" that carries a TweenAlpha.
                        fadeOut(_object[8].transform.FindChild("7-1").gameObject, 3.0f);                     //그리스도라 어쩌구를 페이드 아웃

                        if (languageType == PROLOGUE_LANGUAGE.EN)
                            StartCoroutine(Label_Effect(_object[11], 0.03f, false, 0, 0));                //어느 죄수가는 0.03f의 줄 출력 간격을 두고 출력
                        else if (languageType == PROLOGUE_LANGUAGE.CN)
                            StartCoroutine(Label_Effect(_object[11], 0.05f, true, 0, 4));                   //어느 죄수가는 0.05f의 줄 출력 간격을 두고 출력
                        else
                            StartCoroutine(Label_Effect(_object[11], 0.05f, true, 0, 5));
                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                       //모든 오브젝트 페이드아웃
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;
                //이벤트:  흔들림
                case 4:
                    //오브젝트 활성화
                    if (!_object[12].activeSelf)
                    {
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        _object[12].SetActive(true);                                //드래곤

                        // The clip is assigned and played once, when part 4 starts.
                        audioSource.clip = soundEffectClip;                         //4-3번 사운드를 활성화
                        audioSource.Play();                                         //4-3사운드 출력
                    }

                    //흔들림 애니메이션 출력
                    else if (_object[12].activeSelf && delTime <= 3 && delTime >= 0.5f)     //오브젝트가 활성화 되어있고  타임 딜레이가 0.5초보다 크고 3초보다 작다면?
                    {

                        //x축 경계 검사(방향 전환)
                        if (_object[12].transform.localPosition.x < -10)
                            rand_x = 0.008f;
                        else if (_object[12].transform.localPosition.x > 10)
                            rand_x = -0.008f;

                        //y축 경계 검사(방향 전환)
                        if (_object[12].transform.localPosition.y < -6)
                            rand_y = 0.004f;
                        else if (_object[12].transform.localPosition.y > 9)
                            rand_y = -0.004f;

                        //흔들림 수행
                        _object[12].transform.position = new Vector3(_object[12].transform.position.x + rand_x, _object[12].transform.position.y + rand_y, _object[12].transform.position.z);
                    }

                    //다음 대사 출력
                    else if (!_object[13].activeSelf && delTime >= 4.5f)                            //타임 딜레이가 4.5초가 넘는다면?
                    {
                        _object[13].SetActive(true);                                                //다음 대사부터 시작: {드래곤}
                        fadeIn(_object[13], 2.0f);                                                  //드래곤이 출력되는 대사를 페이드인
                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                      //모든 오브젝트 페이드아웃
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;

                //대사: {꿈꾸는소녀의꿈꾸는공간에}
                case 3:
                    //오브젝트 활성화
                    if (!_object[14].activeSelf)
                    {
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        _object[14].SetActive(true);                                //꿈꾸는소녀의꿈꾸는공간에
                        fadeIn(_object[14], 3.0f);                                  //꿈꾸는소녀의꿈꾸는공간에 페이드 인
                    }

                    //대사 출력
                    else if (!_object[15].activeSelf && delTime >= 4f)               //타임 딜레이가 4초가 넘는다면?
                    {
                        _object[15].SetActive(true);                                //오신 것을
                        fadeIn(_object[15], 3.0f);                                  //오신 것을 페이드 인
                    }
                    else if (!_object[16].activeSelf && delTime >= 7f)               //타임 딜레이가 7초가 넘는다면?
                    {
                        _object[16].SetActive(true);                                //환영합니다.
                        StartCoroutine(Label_Effect(_object[16], 0.15f, false, 0, 0));               //환영합니다.는 0.15f의 줄 출력 간격을 두고 출력
                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                      //모든 오브젝트 페이드아웃
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;

                //대사: {꿈속에서는능력을 느끼지 못할테니}
                case 5:
                    //오브젝트 활성화
                    if (!_object[17].activeSelf)
                    {
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        _object[17].SetActive(true);                        //배경 {초몽환의 저택에서 플레이어의 방으로} 변경
                    }

                    //대사 출력
                    else if (!_object[18].activeSelf && delTime >= 1f)               //타임 딜레이가 1초가 넘는다면?
                    {
                        _object[18].SetActive(true);                                //꿈속에서는
                        if (languageType == PROLOGUE_LANGUAGE.EN)
                            StartCoroutine(Label_Effect(_object[18], 0.01f, false, 0, 0));               //꿈속에서는 0.01f의 줄 출력 간격을 두고 출력
                        else
                            StartCoroutine(Label_Effect(_object[18], 0.05f, false, 0, 0));
                    }
                    else if (!_object[19].activeSelf && delTime >= 7f)                            //타임 딜레이가 7초가 넘는다면?
                    {
                        _object[19].SetActive(true);                                            //느끼지못할테니
                        _object[20].SetActive(true);                                            //능력을
                        _object[21].SetActive(true);                                            //의
                        fadeIn(_object[20], 3.0f);                                              //능력을 페이드 인
                    }

                    //대사 이동 애니메이션 출력
                    else if (_object[19].activeSelf && delTime >= 7f && delTime <= 8f)         //오브젝트가 활성화 되어있고 타임 딜레이가 7초보다 크고 8초보다 작다면?
                    {
                        // Between 7 and 8 s, object 19 moves left toward x 287.2 and object 21
                        // moves toward x -300. Once 19 passes 287.2, both are snapped to their end
                        // positions on every frame until 8 s.
                        if (_object[19].transform.localPosition.x >= 287.2)
                        {
                            Move(_object[19], new Vector3(287.2f, 0f, 0f), -0.01f);
                            Move(_object[21], new Vector3(-300f, 0f, 0f), 0.01f);
                        }
                        else
                        {
                            _object[19].transform.localPosition = new Vector3(287.2f, 0f, 0f);
                            _object[21].transform.localPosition = new Vector3(-300f, 0f, 0f);
                        }
                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                      //모든 오브젝트 페이드아웃
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;

                //대사: {느끼지못할테니 / 능력을 / 의}
                case 6:
                    //오브젝트 활성화
                    if (!_object[22].activeSelf)
                    {
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        // Same EN handling as in part 0, with children named "-2". It is done
                        // before the objects are switched on below.
                        if(languageType == PROLOGUE_LANGUAGE.EN)
                        {
                            _object[22].transform.FindChild(_object[22].name + "-2").GetComponent<UILabel>().text = _object[22].transform.GetComponent<UILabel>().text;
                            _object[23].transform.FindChild(_object[23].name + "-2").GetComponent<UILabel>().text = _object[23].transform.GetComponent<UILabel>().text;
                            _object[24].transform.FindChild(_object[24].name + "-2").GetComponent<UILabel>().text = _object[24].transform.GetComponent<UILabel>().text;
                            _object[22].transform.GetComponent<UILabel>().enabled = false;
                            _object[23].transform.GetComponent<UILabel>().enabled = false;
                            _object[24].transform.GetComponent<UILabel>().enabled = false;
                        }
                        else
                        {
                            _object[22].transform.FindChild(_object[22].name + "-2").gameObject.SetActive(false);
                            _object[23].transform.FindChild(_object[23].name + "-2").gameObject.SetActive(false);
                            _object[24].transform.FindChild(_object[24].name + "-2").gameObject.SetActive(false);
                        }

                        _object[22].SetActive(true);                                //느끼지못할테니
                        _object[23].SetActive(true);                                //능력을
                        _object[24].SetActive(true);                                //의
                    }

                    //애니메이션 출력
                    else if (_object[22].activeSelf && delTime >= 0.5f && delTime <= 3)     //오브젝트가 활성화 되어있고  타임 딜레이가 0.5초보다 크고 3초보다 작다면?
                    {

                        //지나가는 대사들의 움직임 설정
                        if (_object[22].transform.localPosition.x > -215 && delTime >= 0.5)
                        {
                            // The three labels start moving at 0.5, 1.1 and 1.7 s. A label already
                            // at or left of its end x is snapped there at once.
                            Move(_object[22], new Vector3(-215f, 0f, 0f), -0.07f);
                        }
                        else if (_object[22].transform.localPosition.x <= -215)
                        {
                            _object[22].transform.localPosition = new Vector3(-215, 0, 0);
                        }
                        if (_object[23].transform.localPosition.x > -45 && delTime >= 1.1)//애니메이션 실행 속도 조절
                        {
                            Move(_object[23], new Vector3(-45f, 0f, 0f), -0.07f);
                        }
                        else if (_object[23].transform.localPosition.x <= -45)
                        {
                            _object[23].transform.localPosition = new Vector3(-45, 0, 0);
                        }
                        if (_object[24].transform.localPosition.x > 85 && delTime >= 1.7)
                        {
                            Move(_object[24], new Vector3(85f, 0f, 0f), -0.07f);
                        }
                        else if (_object[24].transform.localPosition.x <= 85)
                        {
                            _object[24].transform.localPosition = new Vector3(85, 0, 0);
                        }
                    }

                    //다음 대사 출력
                    else if (!_object[25].activeSelf && delTime >= 2.5f)                            //타임 딜레이가 2.5초보다 크다면
                    {
                        // The animation branch above covers 0.5 to 3 s and comes first, so this
                        // branch is reached only after 3 s, not at 2.5 s.
                        _object[25].SetActive(true);                                                //꿈입니다.
                        fadeIn(_object[25], 3.0f);                                                      //꿈입니다.의 페이드 인
                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                      //모든 오브젝트 페이드아웃
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;

                //대사: {꿈입니다.}
                case 7:
                    //오브젝트 활성화
                    if (!_object[26].activeSelf)
                    {
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        _object[26].SetActive(true);                                //느끼지못할테니
                    }

                    //대사 출력
                    else if (!_object[27].activeSelf && delTime >= 1.5f)                            //타임 딜레이가 1.5초보다 크다면
                    {
                        _object[27].SetActive(true);                                //꿈입니다.
                        fadeIn(_object[27], 3.0f);                                                      //꿈입니다.의 페이드 인
                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                      //모든 오브젝트 페이드아웃
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;

                //대사: {꿈입니다.}
                case 8:
                    //오브젝트 활성화
                    if (!_object[28].activeSelf)
                    {
                        delTime = 0f;                                               //타임 딜레이 초기화
                        checkTurn = false;                                          //지속시간 초기화

                        _object[28].SetActive(true);                                //느끼지못할테니
                        _object[29].SetActive(true);                                //느끼지못할테니
                        _object[30].SetActive(true);                                //느끼지못할테니
                        _object[31].SetActive(true);                                //느끼지못할테니
                        _object[32].SetActive(true);                                //느끼지못할테니
                    }

                    //대사 출력
                    else if (delTime >= 0.5f && delTime <= 3)     //타임 딜레이가 0.5초보다 크고 3초보다 작다면?
                    {

                        //지나가는 대사들의 움직임 설정
                        if (_object[28].transform.localPosition.x < -294 && delTime >= 0.5f)
                        {
                            // Starts are staggered at 0.5, 1, 1.5, 2 and 2.5 s. Object 28 moves
                            // right to x -294, 29 and 31 rise to y 0, 30 drops to y 0, and 32
                            // moves left to x 294.
                            Move(_object[28], new Vector3(-294f, 0f, 0f), 0.1f);
                        }
                        else if (_object[28].transform.localPosition.x >= -294)
                        {
                            _object[28].transform.localPosition = new Vector3(-294, 0, 0);
                        }
                        if (_object[29].transform.localPosition.y < 0 && delTime >= 1)//애니메이션 실행 속도 조절
                        {
                            // Object 29 only rises if its x already equals -147; otherwise Move
                            // first slides it along x. The same holds for object 30 at x 0 and
                            // object 31 at x 147.
                            Move(_object[29], new Vector3(-147, 0, 0), 0.1f);
                        }
                        else if (_object[29].transform.localPosition.y >= 0)
                        {
                            _object[29].transform.localPosition = new Vector3(-147, 0, 0);
                        }
                        if (_object[30].transform.localPosition.y > 0 && delTime >= 1.5)
                        {
                            Move(_object[30], new Vector3(0, 0, 0), -0.1f);
                        }
                        else if (_object[30].transform.localPosition.y <= 0)
                        {
                            _object[30].transform.localPosition = new Vector3(0, 0, 0);
                        }
                        if (_object[31].transform.localPosition.y < 0 && delTime >= 2)
                        {
                            Move(_object[31], new Vector3(147, 0, 0), 0.1f);
                        }
                        else if (_object[31].transform.localPosition.y >= 0)
                        {
                            _object[31].transform.localPosition = new Vector3(147, 0, 0);
                        }
                        if (_object[32].transform.localPosition.x > 294 && delTime >= 2.5)
                        {
                            Move(_object[32], new Vector3(294, 0, 0), -0.1f);
                        }
                        else if (_object[32].transform.localPosition.x <= 294)
                        {
                            _object[32].transform.localPosition = new Vector3(294, 0, 0);
                        }

                    }

                    //대사 퇴장
                    else if (delTime >= partTime[num] && !checkTurn)                                //타임 딜레이가 현재 파트의 지속시간을 초과하고 지속시간이 지났는지 아닌지 판단하는 값이 false라면?
                    {
                        for (int i = 0; i < _object.Length; i++)
                            if (_object[i].activeSelf)
                                fadeOut(_object[i], 1.0f);                                      //모든 오브젝트 페이드아웃
                        checkTurn = true;                                               //지속시간이 지났는지 아닌지 판단하는 값에 true대입
                    }
                    break;
            }
            yield return null;
        }
    }

    //일정시간동안 오브젝트를 페이드 인하는 함수
    private void fadeIn(GameObject obj, float _Duration)
    {
        // obj must carry a TweenAlpha; GetComponent returns null otherwise and the next line
        // throws.
        var objtw = obj.GetComponent<TweenAlpha>();

        objtw.from = 0f;
        objtw.to = 1f;
        objtw.duration = _Duration;
        objtw.delay = 0;
        // from, to and duration are set before ResetToBeginning so the restart uses the new
        // values. Enabling the tween then plays it from the beginning.
        objtw.ResetToBeginning();
        objtw.enabled = true;
    }

    //일정시간동안 오브젝트를 페이드 아웃하는 함수
    private void fadeOut(GameObject obj, float _Duration)
    {
        var objtw = obj.GetComponent<TweenAlpha>();

        objtw.from = 1f;
        objtw.to = 0f;
        objtw.duration = _Duration;
        objtw.delay = 0;
        objtw.ResetToBeginning();
        objtw.enabled = true;
    }

    //오브젝트를 x축, y축으로 움직이게 해주는 함수
    private void Move(GameObject obj, Vector3 target, float speed)      // speed가 음수이면 반대 방향으로 진행
    {

        //x축은 그대로인데 y축만 변해있다면?
        if (obj.transform.localPosition.x == target.x)
        {
            //양수이고 y축 값이 t_y값에 도달하지 않았거나

            //또는

            //음수이고 y축 값이 t_y값보다 크거나
            if ((speed > 0f && obj.transform.localPosition.y < target.y) || speed < 0f && obj.transform.localPosition.y > target.y)
            {
                // Translate moves along the object's own axes by a world-space step, while the
                // checks read localPosition, so speed values are not in local units.
                obj.transform.Translate(Vector3.up * speed);
            }
            //t_y값과 오차 범위 내의 값이면
            else
            {
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, target.y, obj.transform.localPosition.z);
            }
        }

        //y축은 그대로인데 x축만 변해있다면?
        else if (obj.transform.localPosition.x != target.x)
        {
            //양수이고 x축 값이 t_x값에 도달하지 않았거나

            //또는

            //음수이고 x축 값이 t_x값보다 크거나
            if ((speed > 0f && obj.transform.localPosition.x < target.x) || speed < 0f && obj.transform.localPosition.x > target.x)
            {
                // Move goes along x first. Only once x equals target.x exactly, which happens
                // through the snap below, does a later call move along y.
                obj.transform.Translate(Vector3.right * speed);
            }
            //t_x값과 오차 범위 내의 값이면
            else
            {
                // Reached when x has reached or passed the target, or when the sign of speed
                // points away from it. Example: x = 100, target.x = 0, speed = 0.1 snaps x to 0 on
                // the first call instead of moving.
                obj.transform.localPosition = new Vector3(target.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
            }
        }
    }

    //비활성화 함수
    private void Active_false()
    {
        // Only deactivates; alpha, position and label text stay as they were left.
        for (int i = 0; i < _object.Length; i++)
            if (_object[i].activeSelf)
                _object[i].SetActive(false);
    }

    // 라벨 스킵 코루틴
    private IEnumerator Label_Effect(GameObject obj, float time, bool color, int from, int to)
    {
        int i = 0;
        // The text is read once here, so each step writes a plain prefix of it and the color tags
        // from Label_Color never pile up. Text put on the label after this point is overwritten by
        // the next step.
        string obj_s = obj.GetComponent<UILabel>().text;

        //라벨의 i값이 라벨 길이보다 작거나 같을 때까지 수행
        while (i <= obj_s.Length)
        {
            //라벨의 i값을 인덱스로 라벨 글자 출력
            obj.GetComponent<UILabel>().text = obj_s.Substring(0, i);
            // Label_Color works on the plain prefix just written, so the colored range grows as
            // the text is revealed.
            if (color)
                Label_Color(obj, from, to);

            //다음 글자 출력 딜레이
            i++;
            // The loop runs Length + 1 times, from the empty string to the full text. For 20
            // characters at 0.05 s that is 21 waits, about 1.05 s. This coroutine runs on this
            // component, so stopping the part coroutine or deactivating the label does not stop
            // it.
            yield return new WaitForSeconds(time);
        }
    }
    

    // 라벨 색 변경 함수.
    private void Label_Color(GameObject obj, int start, int length)
    {
        string target = obj.GetComponent<UILabel>().text;

        //시작 인덱스 길이가 라벨 길이보다 짧다면
        if (target.Length - 1 < start)
        {
            // Nothing is colored while the revealed text does not yet reach index start.
            obj.GetComponent<UILabel>().text = target;
            return;
        }

        string label = "";
        string Color = "";
        string origin = "";

        //만약 인덱스 길이의 중간이라면
        if ((target.Length - 1) >= start && (target.Length - 1) <= start + length - 1)
        {
            if (start == 0)
                label = target.Substring(0, 0);
            else
                label = target.Substring(0, start);
            // Colors from start to the end of the revealed text. Example with start 12 and length
            // 5: a 14-character text gets indices 12 and 13 colored.
            Color = target.Substring(start, target.Length - start);



            obj.GetComponent<UILabel>().text = label + "[0099FF]" + Color + "[-]";
        }

        //만약 인덱스 길이의 끝이라면
        else if ((target.Length - 1) > start + length - 1)
        {
            if (start == 0)
                label = target.Substring(0, 0);
            else
                label = target.Substring(0, start);

            Color = target.Substring(start, length);
            // Example with start 12 and length 5: a 20-character text gets indices 12 to 16
            // colored and 17 to 19 plain.
            origin = target.Substring(start + length, target.Length - start - length);

            obj.GetComponent<UILabel>().text = label + "[0099FF]" + Color + "[-]" + origin;
        }

    }

    //프롤로그 시작시 PrologueManager와 연결된 IntroManager에서 문장 복사
    public void copyCaption(List<string> str, PROLOGUE_LANGUAGE type)
    {
        // Must run before this component's Start, which reads caption.
        languageType = type;
        for (int i = 0; i < str.Count; i++)
        {
            // Entries are appended, so a second call adds to the list rather than replacing it,
            // and Start still reads from index 0.
            caption.Add(str[i]);
        }
    }
}
