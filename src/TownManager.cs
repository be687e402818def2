using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Text;
using EVNEREN;

using System.Collections;
/// <summary>
/// Drives one town: reads its bounds from server data, places the player, runs the title fades and
/// walks the player to tapped spots. Awake registers it as ServerData.townmanager.
/// </summary>
public class TownManager : MonoBehaviour
{
    //맵의 정보를 담고 있는 객체
    public Transform myTransform {get;set;}

    //플레이어 캐릭터 트랜스폼
    public Transform playerTrans {get;set;}

    //플레이어 정보
    public PlayerInfo playerInfo {get;set;}

    //타운로더 오브젝트
    public TownLoader townLoader;

    //마을 페이드 인
    private UISprite fadeSpriteDialog;

    //마을 페이드 인
    private UILabel fadeLabel;

    //로딩관련 트랜스폼
    private Transform loadTrans;

    //캐릭터가 소속된 패널
    private Transform playerPanel;

    //캐릭터가 이동할 수 있는 패널
    private BoxCollider boxCol;
    
    //마을 인터페이스
    public InterfaceManager info{get;set;}

    //마을 메인 카메라
    private Camera cameara;
    
    //마을 가로크기 절대값
    private float start_X;
    
    //마을 가로크기 절대값
    private float end_X;
    
    //마을 세로크기 절대값
    private float top_Y;
    
    //마을 세로크기 절대값
    private float bottom_Y;

    //거리 계산 값
    private float distanceX;
    
    //거리 계산 값
    private float distanceY;

    //목표 x값
    private float targetX;
    
    //목표 y값
    private float targetY;

    //x축 속도
    private float speedX;
    
    //y축 속도
    private float speedY;

    //마을 이동 속도
    private float speed;

    //캐릭터가 이동 중인지 체크
    private bool isMove;
    
    //이동 X축을 이동 체크
    public bool isMoveX;
    
    //이동 Y축을 이동 체크
    public bool isMoveY;
    
    //다른 클래스에서 가져올 최대 캐릭터 시작 x
    private float playerLimitStartX;
    
    //다른 클래스에서 가져올 최대 캐릭터 끝 x
    private float playerLimitEndX;
    
    //드래그 체크 값
    private bool isPlayerMove;
    
    //마을 로더에서 다른 캐릭터 클래스에서 제어할 매니져
    private OtherPlayerManager otherPlayermanager;
    
    //캐릭터 이동 시 최대 위치를 표시하는 오브젝트
    private GameObject moveMarker;
    
    //캐릭터가 존재하는 다이얼로그 창
    private Transform dialogPanel;

    //캐릭터가 이동된 경우 존재하는 값
    private float playerChangePosX;
    
    //마을 배경 가로 세로 계산 값
    private StringBuilder sb;
    
    //마을 보여지는 상태 여부 체크
    private bool isTownVisible = true;

    //아트 에셋 설정
    public TownBG3DManager townMoveManager { get; set; }

    //마우스로 터치 시 타운 상에 위치한 캐릭터 이동
    private bool isTracking;
    
    //마우스 클릭상태 반복 체크
    private float mouseTimer;

    //마을 라벨 페이드 인
    private bool isFade1;

    //마을 페이드 스프라이트 페이드 아웃
    private bool isFade2;

    //마을 라벨 페이드 아웃
    private bool isFade3;

    //메인 카메라 트랜스폼
    private Transform mainCameraTrans;

    //마커 x값
    private float markerX;

    //마커 y값
    private float markerY;

    //마커 이동 속도
    private float markerSpeed;

    //캐릭터 이동 속도
    private float charSpeed;

    // 마을 매니져 초기화
    private void Awake()
    {
        otherPlayermanager = GetComponent<OtherPlayerManager>();

        // The loader can be absent; init later reads townLoader.gameObject, so init fails without
        // it.
        if (GameObject.Find("TownLoader") != null)
        {
            townLoader = GameObject.Find("TownLoader").GetComponent<TownLoader>();
        }

        // Clears the last clicked object name so a click from a previous town is not carried over.
        ServerData.ClickObjectName = null;

        myTransform = transform;

        fadeSpriteDialog = transform.FindChild("FadeSpriteDialog").GetComponent<UISprite>();
        fadeLabel = transform.FindChild("FadeLabel").GetComponent<UILabel>();

        loadTrans = transform.FindChild("LORD").transform;

        playerPanel = transform.FindChild("PlayerPanel").transform;

        boxCol = playerPanel.GetComponent<BoxCollider>();

        cameara = GameObject.Find("Camera").GetComponent<Camera>();

        moveMarker = loadTrans.FindChild("MoveMarker").gameObject;
        moveMarker.SetActive(false);

        // Other screens reach the town through this static reference, for example the training
        // popup calls info.training().
        ServerData.townmanager = this;

        mainCameraTrans = GameObject.Find("Main Camera").transform;

        // AddComponent runs on every Awake, so each new town adds one more TownBG3DManager to the
        // same camera. GetComponent then returns whichever comes first.
        mainCameraTrans.gameObject.AddComponent<TownBG3DManager>();

        townMoveManager = mainCameraTrans.GetComponent<TownBG3DManager>();

        ServerData.townBG3DManager = townMoveManager;

        GameObject tempObj = GameObject.Find("Interface");

        // The interface is looked up under two names, the plain one and the one Unity gives an
        // instantiated clone. If neither exists, info stays null, and every later use checks for
        // that.
        if(tempObj != null)
        {
            info = tempObj.GetComponent<InterfaceManager>();
            info.townmanager = this;
        }
        else
        {
            //접속이 되어있지 않음.
            //또는 워프이동시 인터페이스를 다시 생성해줘야함.
            GameObject tempObjFromUniWeb = GameObject.Find("Interface(Clone)");

            if(tempObjFromUniWeb != null)
            {
                info = tempObjFromUniWeb.GetComponent<InterfaceManager>();
                info.townmanager = this;
            }
        }
    }

    void Start()
    {
        mouseClick = false;
        // Guild war towns skip the attendance request.
        if(!name.Contains("GUILDWAR_TOWN"))
        {
            if(townLoader != null)
            {
                townLoader.requestAttendance();
            }
        }
    }


    public bool getTownVisible()
    {
        return isTownVisible;
    }

    //마을 보여지는 상태 지정

    public void setVisible(bool isView)
    {
        isTownVisible = isView;
        // When shown again, a title that is still partly visible finishes fading out instead of
        // being left stuck on screen.
        if(isView)
        {
            gameObject.SetActive(true);
            mouseClick = false;
            if(fadeLabel.alpha>0)
            {
                isFade3 = true;
            }
        }else{
            if(townLoader != null)
            {
                townLoader.townDefaultDisable();
            }
            // Stops every fade stage and zeroes both alphas while hidden, so showing the town
            // again never resumes half a fade.
            if(isFade1)isFade1 = false;
            if(isFade2)
            {
                fadeSpriteDialog.gameObject.SetActive(false);
                isFade2 = false;
            }
            if(isFade3)
            {
                fadeLabel.gameObject.SetActive(false);
                isFade3 = false;
            }

            fadeLabel.alpha = 0f;
            fadeSpriteDialog.alpha = 0f;
            // Stops scrolling before the object is deactivated; Update no longer runs once it is
            // inactive, so it could not stop the scroll itself.
            townMoveManager.stopScrollFoward();
            gameObject.SetActive(false);
            mouseClick = false;
        }
    }

    //json 데이터를 읽어서 마을을 구성하고 매니져들을 생성,제어
    //마을이동 시 1번만 호출된다.

    public void init(JToken obj , string url)
    {
        //서버의 마을정보를 받아오면서 전역변수에 저장을 해준다.
        ServerData.x = obj.Value<float>("x");
        ServerData.lastTown = obj.Value<string>("lasttown");
        start_X = obj.Value<float>("startx");
        ServerData.startX = start_X;
        string _nameConvert = obj.Value<string>("id");
        fadeLabel.text = string.Empty;
        end_X = obj.Value<float>("endx");
        ServerData.endX = end_X;
        top_Y = obj.Value<float>("topy");
        ServerData.topY = top_Y;
        bottom_Y = obj.Value<float>("bottomy");
        ServerData.bottomY = bottom_Y;
        //이전마을이 없는 경우라면 최대 최소값을 지정해준다.
        if(ServerData.x >= end_X)
        {
            ServerData.x = end_X;
        }
        if(ServerData.x <= start_X)
        {
            ServerData.x = start_X;
        }

        // townLoader has to be set by now, because its gameObject is the parent of the background.
        ResourceFactory.instantiateAsyncBgMap(url , townLoader.gameObject);

        //npc데이터를 배열로 받아옴.(json)
        JArray data = obj.Value<JArray>("npcdata");

        //NpcManager에 npc데이터를 넘겨줌.
        GetComponent<NpcManager>().init(data, this);

        // setPosition must run before the speed and limit getters, and before setCameraPos further
        // down.
        townMoveManager.setPosition();

        speed = townMoveManager.getSpeed();
        markerSpeed = townMoveManager.getMarkerSpeed();
        charSpeed = townMoveManager.getCharSpeed();

        playerLimitStartX = townMoveManager.getLimit_StartX();
        playerLimitEndX = townMoveManager.getLimit_EndX();

        float _tX = 0;

        //캐릭터의 좌표는 따로 저장하지 않기 때문에 워프이동시에 길드원의 옆으로 추가되어 있는지는 확인할 수 없다.
        if(ServerData.ISWARPGUILDTOWN)
        {
            foreach(JToken npc in data)
            {
                if(npc.Value<string>("npcid").Contains("Master"))
                {
                    // Divides the master NPC's x by the marker speed, then adds a random offset of
                    // up to 100 either way. This puts the player near the guild master after a
                    // warp.
                    _tX = npc.Value<float>("posx")/townMoveManager.getMarkerSpeed();
                    _tX += ServerData.randomRange(-100,100);
                    break;
                }
            }

            // Clamps to the bounds. The amount cut off is stored and passed to setPlayer as the
            // player's local x. playerChangePosX is never reset, so a stale value can carry into a
            // normal entry.
            if(_tX < start_X)
            {
                playerChangePosX = start_X - _tX;
                _tX = start_X;
            }
    
            else if(_tX > end_X)
            {
                playerChangePosX = _tX - end_X;
                _tX = end_X;
            }
        }else
        {
            _tX = ServerData.x;
        }

        townMoveManager.setCameraPos(_tX);

        // setPlayer clears ISWARPGUILDTOWN, so that flag only affects a single entry.
        setPlayer(playerChangePosX);
    
    }
    
    //fadeSpriteDialog엔 UISprite fadeSprite 들어가있음.
    public IEnumerator fadeFunc()
    {
        yield return null;
        isFade2 = true;
    }

    //fadeLabel 들어가있음.
    public IEnumerator fadeFunc2()
    {
        yield return null;

        fadeLabel.gameObject.SetActive(true);
        
        ServerData.beforeTown = ServerData.CurrentTown;

        if(!ServerData.townLabelFadeCheck)
        {
            isFade1 = true;
            CCLog.LogWarning("town label fade 2");
        }
        ServerData.townLabelFadeCheck = false;
    }

    //캐릭터의 액션과 이미지를 배치해주는 매니저
    private void setPlayer(float addPosX)
    {
        //캐릭터 프리팹을 가져와서 twonLoader에 배치해줌.
        playerTrans = NGUITools.AddChild(playerPanel.gameObject , ResourceFactory.Load("prefabs/TOWN/town_characters/Town_Character") as GameObject).transform;
        
        playerInfo = playerTrans.GetComponent<PlayerInfo>();
        playerTrans.name = "Town_Character";
        playerInfo.townparent = this;
        playerInfo.setFront();
        playerInfo.setStand();

        float _rv = 0;

        //길드전 마을에서 나올 경우, 캐릭터가 마스터 옆으로 배치되기때문에 배치를 달리해줌.
        if(ServerData.ISWARPGUILDTOWN)
        {
            // Picks a random local y in a band: -20 to -40 after a warp, -40 to -80 otherwise. z
            // is y*0.1, so lower characters sort in front.
            _rv = ServerData.randomRange(-20 , -40);
        }else{
            _rv = ServerData.randomRange(-40 , -80);
        }

        playerTrans.localPosition = new Vector3(addPosX , _rv , (_rv*0.1f));

        playerVector3 = playerTrans.localPosition;

        playerInfo.setPanelDepth(playerVector3.y);

        ServerData.ISWARPGUILDTOWN = false;
    }
    //맵의 가로 세로 크기를 계산해주는 값
    public Vector4 getMapLimitSize()
    {
        return new Vector4(start_X , end_X, top_Y, bottom_Y);
    }

    private void Update()
    {
        //타운 라벨 페이드

        if(isFade1)
        {
            if(fadeLabel.alpha <1)
            {
                // At 3/5 alpha per second, a full fade in or fade out takes about 1.67 seconds.
                // When the fade in ends, the fade out starts.
                fadeLabel.alpha += (Time.deltaTime*3f/5f);
            }else
            {
                isFade1 = false;
                isFade3 = true;
            }
        }

        if(isFade2)
        {
            if(fadeSpriteDialog.alpha > 0 )
            {
                // The sprite fades at 1 alpha per second, so about 1 second from full.
                fadeSpriteDialog.alpha -= Time.deltaTime;
            }else
            {
                    fadeSpriteDialog.gameObject.SetActive(false);
                    isFade2 = false;
            }
        }

        if(isFade3)
        {
            if(fadeLabel.alpha > 0 )
            {
                fadeLabel.alpha -= (Time.deltaTime*3f/5f);
            }else
            {
                isFade3 = false;
                fadeLabel.gameObject.SetActive(false);
            }
        }
        //1. 마우스 왼버튼을 누른 시간을 체크해서 0.3초 이하까지면 마우스를 클릭한거에 대해 실행해준다.

        // mouseClick 변수에 마우스 좌클릭/떼기 상태 저장
        if(Input.GetMouseButtonDown(0))
        {
            // mouseTimer is zero on the first frame of a press, so a tap is handled at once. While
            // the button stays held, the move target is picked again every 0.3 seconds.
            mouseClick = true;
        }

        else if(Input.GetMouseButtonUp(0))
        {
            mouseClick = false;
            mouseTimer = 0;
        }

        //2. 마우스 좌클릭 상태 시 ray로 레이어 왼쪽, 오른쪽 라인 선 앞에 인식 콜라이더와 충돌
        // 충돌한 위치 값을 캐릭터 이동 좌표로 전달과 이동 처리
        if(mouseClick )
        {
            //캐릭터 이동 처리
            //마우스가 버튼위에 있는지 확인해서 버튼을 누른 것이아닌 배경을 누른것으로 확인
            if(mouseTimer > 0.0f)
            {
                mouseTimer -= Time.deltaTime;
            }

            // 마을 배경 좌클릭 시
            else
            {
                mouseTimer = 0.3f;    

            string _name = null;
            // Clicks on UI are filtered out by collider name: any name that contains one of these
            // substrings is ignored. So renaming a UI object can make it start moving the player.
            if(UICamera.lastHit.collider != null )
                _name = UICamera.lastHit.collider.gameObject.name.ToLower();
            

            // 마우스 클릭 위치가 마을에 원하는 버튼을 누른 것인지 1차 체크
            if(_name != null
                && ServerData.isDialog == 0
                && !_name.Contains("button") 
                && !_name.Contains("prefab")
                && !_name.Contains("item")
                && !_name.Contains("dialog")
                && !_name.Contains("loading")
                && !_name.Contains("input")
                && !_name.Contains("foreground")
                && !_name.Contains("collider")
                && !_name.Contains("loglabel")
                && !_name.Contains("bossdrag")
                && !_name.Contains("func")
                && !_name.Contains("textbox")
                && !_name.Contains("accountpanel")
                && !_name.Contains("container")
                && !_name.Contains("unitposter")
                && !_name.Contains("toast")
                && !_name.Contains("unit")
                && !_name.Contains("label")
                && !_name.Contains("popup")
                )
            {
                ServerData.ClickObjectName = UICamera.lastHit.collider.gameObject.name;

                Ray ray = cameara.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                // 캐릭터 이동 범위에 해당하는 마을 배경 화면 좌클릭 시
                if(boxCol.Raycast(ray, out hit, 1000f))
                {
                    Vector3 pos = hit.transform.InverseTransformPoint(hit.point);

                    moveMarker.SetActive(true);
                    markerX =pos.x;

                    // The marker is placed 80 units above the hit point, then clamped to [bottomY,
                    // topY].
                    markerY = pos.y + 80;

                    if(markerY > top_Y)
                    {
                        markerY = top_Y;
                    }else if(markerY < bottom_Y)
                    {
                        markerY = bottom_Y;
                    }

                    moveMarker.transform.localPosition = new Vector3(markerX ,markerY,0);


                    // 마우스 클릭 한 위치와 캐릭터의 x축, y축 거리 산출
                    distanceX = markerX - playerVector3.x;
                    distanceY = markerY - playerVector3.y;

                    // A tap to the left (negative dx) turns the player to setRear, otherwise to
                    // setFront.
                    float _dx= distanceX;
                    if(_dx<0)
                    {
                        _dx *= -1;
                        playerInfo.setRear();
                    }else
                    {
                        playerInfo.setFront();
                    }

                    float _dy = distanceY;
                    if(_dy < 0)
                    {
                        _dy *= -1;
                    }

                    // 캐릭터가 이동하기 이전의 방향과 x, y축 거리에 따라 x축, y축 방향 검출과
                    // 각 x, y축 이동 속도 결정
                    if(_dx > _dy)
                    {
                        if(distanceX < 0)
                        {
                            speedX = -speed * charSpeed;
                        }else {
                            speedX = speed * charSpeed;
                        }
                        if(distanceY < 0)
                        {
                            speedY = speed * (_dy*markerSpeed/_dx) * -1;
                        }else {
                            speedY = speed * (_dy*markerSpeed/_dx) ;
                        }
                    }

                    else {
                        if(distanceX < 0)
                        {
                            speedX = speed * (_dx/(_dy*markerSpeed)) * -1;
                        }else {
                            speedX = speed * (_dx/(_dy*markerSpeed)) ;
                        }
                        if(distanceY < 0)
                        {
                            speedY = -speed * charSpeed;
                        }else {
                            speedY = speed * charSpeed;
                        }

                        speedY = speedY/2;
                        speedX = speedX/2;
                    }

                    // 걷는 모션으로 변경
                    if(!isMove)
                    {
                        playerInfo.setWalk();
                    }

                    
                    isMoveX = true;
                    isMoveY = true;
                    isMove = true;

        
                    // 인터페이스 출력 시간 초기화
                    if(info != null)
                    {
                        info.resetInterfaceTime();
                    }
                }
            }
            }
        }


        // 3. 캐릭터 충돌 체크 후 좌표이동 처리
        if(isMove)
        {
            float _tsy = Time.deltaTime*speedY;
            Vector3 v3;
            v3 = new Vector3();

            //에디터에 걸린 player의 좌표 값을 변경

            //y축 이동 체크
            if(isMoveY)
            {
                // Y moves first each frame and is clamped to the town bounds. It stops once the
                // integer y reaches the marker's integer y.
                if(distanceY !=0)
                {
                    // 캐릭터의 위치 이동
                    playerVector3 = playerTrans.localPosition;
                    v3 = playerVector3;
                    v3.y += (_tsy);

                    if(v3.y > ServerData.topY)
                    {
                        v3.y = ServerData.topY;
                    }else if(v3.y < ServerData.bottomY)
                    {
                        v3.y = ServerData.bottomY;
                    }

                    // Keeps z at y/10 for depth sorting, the same rule used in setPlayer.
                    v3.z = (v3.y/10);

                    playerVector3 = v3;
                    playerTrans.localPosition = playerVector3;
                    playerInfo.setPanelDepth(playerVector3.y);

                    if(distanceY > 0)
                    {
                        if((int)playerVector3.y >= (int)markerY)
                        {
                            isMoveY = false;
                        }
                    }else
                    {
                        if((int)playerVector3.y <= (int)markerY)
                        {
                            isMoveY = false;
                        }
                    }
                }else{
                    isMoveY = false;  
                }
            }

            //x축 이동 체크
            if(isMoveX)
            {
                //움직일 용량만큼 다음 문장의 a.x에 참조될 (time.deltatime*(스피드*육안상의 비율)) 값이 들어감)
                //y축을 이미 이동한 상태에서 x축 이동을 실행함.

                //x축 이동 값의 +-만큼 이동시키는 것을 판단함.
                if(distanceX > 0)
                {
                    //카메라가 x축의 끝에까지 이동해서 더이상 이동할 수 없을 때 
                    if(mainCameraTrans.localPosition.x >= end_X)
                    {
                        townMoveManager.stopScrollFoward();

                        Vector3 v3x;
                        v3x = new Vector3();
                        playerVector3 = playerTrans.localPosition;
                        v3x = playerVector3;

                        //캐릭터의 글로벌 x가 마커의 글로벌 x를 넘어섰다면? 
                        
                        if(v3x.x >= markerX)
                        {

                            isMoveX = false;
                        }

                        v3x.x += Time.deltaTime*speedX;
                        if(v3x.x >= playerLimitEndX)
                        {
                            v3x.x  = playerLimitEndX;
                            isMoveX = false;
                            townMoveManager.stopScrollFoward();
                        }
                        playerVector3 = v3x;
                        playerTrans.localPosition = playerVector3;
                        playerInfo.setPanelDepth(playerVector3.y);
                    }
                     else if(playerVector3.x < 0)
                    {
                        Vector3 v3x;
                        v3x = new Vector3();
                        playerVector3 = playerTrans.localPosition;
                        v3x = playerVector3;
                        if(v3x.x >= markerX)
                        {
                            isMoveX = false;
                            townMoveManager.stopScrollFoward();
                        }

                        v3x.x += Time.deltaTime*speedX;

                        if(v3x.x >= playerLimitEndX)
                        {
                            v3x.x  = playerLimitEndX;
                            isMoveX = false;

                            townMoveManager.stopScrollFoward();
                        }
                        
                        playerVector3 = v3x;
                        playerTrans.localPosition = playerVector3;
                        playerInfo.setPanelDepth(playerVector3.y);
                    }
                    //카메라가 이동할 수 있기 때문에 이동 시 배경의 위치에 따라 카메라도 이동하기 때문에 
                    //캐릭터는 제자리에 존재함.
                    else
                    {
                        // 카메라 위치를 변경해줌 

                        //time*스피드*(markspeed/currentbgratio)
                        markerX -= Time.deltaTime*speed*markerSpeed;
                        moveMarker.transform.localPosition = new Vector3(markerX, markerY , 0);

                        //카메라에 배경의 이동 타이밍을 넘겨줌
                        //카메라 이동 타이밍 즉 배경 이동 타이밍
                        townMoveManager.startScrollFoward(speed);
                        
                        //마커의 이동이 끝났으면 이동을 풀어줌.
                        if(markerX <= 0)
                        {
                            isMoveX = false;
                            townMoveManager.stopScrollFoward();
                        }
                    }
                }else if(distanceX < 0)
                {
                    // 오른쪽으로 이동
                    //가로 최대치를 넘지않았으면 이동하지 않고 우측 하단에 마커랑 캐릭터 이동
                    //카메라도 이동하지않을수도 있어서
                    //카메라가 작을 때는 캐릭터를 맵의 끝으로 이동시킴.
                    if(mainCameraTrans.localPosition.x <=start_X)
                    {
                        townMoveManager.stopScrollFoward();

                        Vector3 v3x;
                        v3x = new Vector3();
                        playerVector3 = playerTrans.localPosition;
                        v3x = playerVector3;
                        if(v3x.x <= markerX)
                        {
                            isMoveX = false;
                        }

                        v3x.x += Time.deltaTime*speedX;
                        if(v3x.x <= playerLimitStartX)
                        {
                            v3x.x = playerLimitStartX;
                            isMoveX = false;
                            
                            townMoveManager.stopScrollFoward();
                        }
                        playerVector3 = v3x;
                        playerTrans.localPosition = playerVector3;
                        playerInfo.setPanelDepth(playerVector3.y);
                    }
                    //캐릭터의 이동 가능범위 내에 있다면?
                    else if(playerVector3.x > 0)
                    {
                        // 캐릭터가 먼저 이동
                        Vector3 v3x;
                        v3x = new Vector3();
                        playerVector3 = playerTrans.localPosition;
                        v3x = playerVector3;
                        if(v3x.x <= markerX)
                        {
                            isMoveX = false;
                            townMoveManager.stopScrollFoward();
                        }

                        v3x.x += Time.deltaTime*speedX;
                        if(v3x.x <= playerLimitStartX)
                        {
                            v3x.x = playerLimitStartX;
                            isMoveX = false;
                            townMoveManager.stopScrollFoward();
                        }

                        playerVector3 = v3x;
                        playerTrans.localPosition = playerVector3;
                        playerInfo.setPanelDepth(playerVector3.y);
                    }
                    //캐릭터가 정지할 때 까지는 카메라 / 마커가 이동하지만 캐릭터는 정지
                    else
                    {
                        

                        // A negative speed moves the marker right, matching startScrollBack.
                        markerX -= Time.deltaTime*-speed*markerSpeed;
                        moveMarker.transform.localPosition = new Vector3(markerX, markerY , 0);
                        
                        townMoveManager.startScrollBack(speed);

                        if(markerX >= 0)
                        {
                            isMoveX = false;
                            // The scroll is stopped through stopScrollFoward in both directions.
                            townMoveManager.stopScrollFoward();
                        }
                    }
                }else
                {
                    isMoveX = false;
                    townMoveManager.stopScrollFoward();
                }
            }

            //종료시 x축 y축 이동 체크를 풀어줌 마커의 위치랑 이동 양을 초기화 하고 마커를 끔
            if(!isMoveX && !isMoveY)
            {
                isMove = false;

                distanceX = 0;
                distanceY = 0;

                moveMarker.SetActive(false);

                playerInfo.setStand();
            }
        }
        //4. 캐릭터 이동 후 캐릭터 상단의 말풍선 y축에 제한두는 처리
        else
        {
            // When idle, y is pulled back inside topY, using the bounds from init.
            if (playerVector3.y > top_Y)
            {
                Vector3 v3;
                v3 = new Vector3();
                playerVector3 = playerTrans.localPosition;
                v3 = playerVector3;
                v3.y = top_Y;
                v3.z = (v3.y/10);
                playerVector3 = v3;
                playerTrans.localPosition = playerVector3;
                playerInfo.setPanelDepth(playerVector3.y);
            }
        }

        //게임이 백그라운드에 들어가고 다시 재진입하면 무한로딩 상태로 진입함.
        //그에 따라 data를 다시 참조해서 사용해야함. 마을전체를 새로 다시 로딩하는 프로세스를 타지 않기 때문.

        ServerData.x = mainCameraTrans.localPosition.x;

        ServerData.px= playerVector3.x;

        ServerData.py = playerVector3.y;

    }

    //플레이어 캐릭터 위치
    public Vector3 playerVector3 {get;set;}

    public bool mouseClick {get;set;}
}
