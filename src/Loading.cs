/*
 * Drives a loading screen. Awake caches the NGUI widgets under mainPanel and spriteBG and parks
 * the object far above its place for one frame; a coroutine then brings it back and builds an
 * offscreen label copy. The caller then does one of two things: init fills the character card from
 * a LoadingModel, or initDesc hides that card and spawns a stage loading prefab instead. The
 * progress bar shows the fraction of maxTime used up. Update counts it down each frame, or
 * setRemainTime and setPercent set it directly. complete fills the bar and destroys the object,
 * after which those setters do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using NPA;

public class Loading : MonoBehaviour {

    private LoadingModel model;

    private Transform mainPanel;
    private UISlider loadingbar;
    private UISprite bgSprite;

    private UILabel nameLabel;
    private UILabel titleLabel;
    private UILabel speechLabel;
    private UILabel typeLabel;
    private UISprite typeSprite;
    private GameObject unitObj;
    private Transform speechTrans;
    /// <summary>
    /// Total duration passed to init. It divides currentTime everywhere the bar is computed.
    /// </summary>
    private float maxTime;
    /// <summary>
    /// Seconds left. The bar shows 1 - currentTime / maxTime, so with maxTime 4 and 1 second left
    /// it reads 0.75.
    /// </summary>
    private float currentTime;
    private int maxFrameCount;
    private int currentFrameCount;
    /// <summary>
    /// Switches Update from time-based to frame-based progress. In frame mode, parentTarget
    /// receives completeFuncName once the frame count reaches zero.
    /// </summary>
    private bool isFrameCount;
    private GameObject parentTarget;
    private string completeFuncName;
    private bool isTargetCalled;
    /// <summary>
    /// Set by complete so later calls leave the bar alone once destruction is requested.
    /// </summary>
    private bool isDestroyed;
    private UISprite starSprite;
    private UISprite logoSprite;
    private UILabel storyLabel;

    void Awake () {
        mainPanel = transform.FindChild("mainPanel");
        loadingbar = mainPanel.FindChild("loadingbar").GetComponent<UISlider>();
        loadingbar.value = 0.0f;
        bgSprite = transform.FindChild("spriteBG").FindChild("imageSprite").GetComponent<UISprite>();
        logoSprite = transform.FindChild("spriteBG").FindChild("Sprite").GetComponent<UISprite>();

        speechTrans = mainPanel.FindChild("speech");

        nameLabel = mainPanel.FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
        titleLabel = mainPanel.FindChild("labelPanel").FindChild("titleLabel").GetComponent<UILabel>();
        storyLabel = mainPanel.FindChild("labelPanel").FindChild("storyLabel").GetComponent<UILabel>();
        speechLabel = mainPanel.FindChild("speech").FindChild("speechLabel").GetComponent<UILabel>();
        typeLabel = mainPanel.FindChild("labelPanel").FindChild("typeLabel").GetComponent<UILabel>();
        typeSprite = mainPanel.FindChild("spritePanel").FindChild("typeSprite").GetComponent<UISprite>();
        starSprite = mainPanel.FindChild("spritePanel").FindChild("StarSprite").GetComponent<UISprite>();

        // Holds the panel at y 5000 during its first frame; delay puts it back at y 0.
        transform.localPosition = new Vector3(transform.localPosition.x, 5000.0f, transform.localPosition.z);

        StartCoroutine(delay());
    }

    /// <summary>
    /// Resumes on the next frame, restores the vertical position, and only then creates the dummy
    /// label.
    /// </summary>
    IEnumerator delay(){
        yield return null;
        transform.localPosition = new Vector3(transform.localPosition.x, 0.0f, transform.localPosition.z);
        SetDummyLabel();
    }

    /// <summary>
    /// Timer becomes both maxTime and the starting currentTime, so the bar starts at 0 and fills as
    /// Update counts down. The unit prefab is only instantiated when unitPath is non-empty.
    /// </summary>
    public void init (float Timer, LoadingModel model) {
        this.model = model;

        maxTime = Timer;
        currentTime = maxTime;

        if (model.unitPath != null && model.unitPath.Length > 0) {
            unitObj = NGUITools.AddChild(mainPanel.gameObject, ResourceFactory.Load(model.unitPath) as GameObject);
            // If the prefab carries a UnitManager, that component is removed. The spine animation
            // is set to stand with timeScale 0, which freezes it on its first pose, and the first
            // child renderer gets sortingOrder 16.
            if(unitObj.GetComponent<UnitManager>() != null){
                UnityEngine.Object.Destroy(unitObj.GetComponent<UnitManager>());
                unitObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", false);
                unitObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>().timeScale = 0.0f;
                unitObj.GetComponentInChildren<Renderer>().sortingOrder = 16;
            }
            unitObj.transform.localPosition = new Vector3(model.unitX, model.unitY, 0.0f);
            unitObj.transform.localScale = new Vector3(model.unitScale, model.unitScale, model.unitScale);
            // Puts the whole unit hierarchy, children included, on layer 11.
            EVNEREN.ServerData.SetLayerRecursively(unitObj, 11);
        } else {
            CCLog.Log ("unit is null");
        }

        bgSprite.spriteName = model.bgName;
        nameLabel.text = model.unitName;
        titleLabel.text = model.titleName;
        // Sprite names are built from model values; for example, grade 5 gives "6Star5".
        typeSprite.spriteName = "position_" + model.unitType;
        typeLabel.text = EVNEREN.ServerData.getUnitTypeName(model.unitType);
        speechLabel.text = model.script;
        speechTrans.localPosition = new Vector3(model.sBubbleX, model.sBubbleY, 0.0f);
        storyLabel.text = EVNEREN.Lang.getString(model.story);
        starSprite.spriteName = "6Star" + model.grade;

        NPLocale localcode = NPA.NPAccount.Instance.getLocale();

        Debug.LogWarning("==="+localcode.ToString());
        // Any locale other than the three listed falls back to the sprite "title".
        switch(localcode){
        case NPA.NPLocale.KO_KR : logoSprite.spriteName ="title_kr";
            break;
        case NPA.NPLocale.JA_JP :logoSprite.spriteName ="title_jp";
            break;
        case NPA.NPLocale.ZH_TW : logoSprite.spriteName ="title_tai";
            break;
        default : logoSprite.spriteName ="title";
            break;
        }
    }
    /// <summary>
    /// Alternative to init. It hides the card panel and three children of spriteBG, then adds one
    /// prefab named stageloading followed by a pack number.
    /// </summary>
    public void initDesc()
    {
        mainPanel.gameObject.SetActive(false);
        transform.FindChild("spriteBG").FindChild("LoadingDeco").gameObject.SetActive(false) ;
        transform.FindChild("spriteBG").FindChild("StarSprite").gameObject.SetActive(false) ;
        transform.FindChild("spriteBG").FindChild("Sprite").gameObject.SetActive(false) ;

        int packFrom = 1;
        int packTo = 1;
        int packCount = 2;

        // Only battle loads pick a random pack; otherwise packFrom stays 1. The int overload of
        // Random.Range excludes its upper bound. So stageNum below 106 always gives 1, stageNum
        // 150 gives packCount 3 and packFrom 1 or 2, and stageNum 301 or more gives 1 to 4.
        if (EVNEREN.ServerData.loadingType == SceneChangeFadeInManager.LOADING_TYPE.BATTLE) {
            if (EVNEREN.ServerData.stageNum < 106)  packCount = 2;
            else if (EVNEREN.ServerData.stageNum < 201)  packCount = 3;
            else if (EVNEREN.ServerData.stageNum < 301)  packCount = 4;
            else packCount = 5;

            packFrom = UnityEngine.Random.Range(packTo, packCount) ;
        }

        NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/Loading/stageloading" + packFrom) as GameObject);
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the isDestroyed flag is what stops
    /// further calls in the meantime from touching the bar.
    /// </summary>
    public void complete () {
        if (isDestroyed) {
            return;
        }
        currentTime = 0;
        loadingbar.value = 1;
        Destroy(gameObject);
        isDestroyed = true;
    }

    public void setRemainTime (float time) {
        if (isDestroyed) {
            return;
        }
        currentTime = time;
        // Expresses the bar in time left; with maxTime 8 and time 2 it reads 0.75.
        loadingbar.value = 1 - (currentTime / maxTime);
    }

    public void setPercent (float percent) {
        if (isDestroyed) {
            return;
        }
        // Converts a fraction done into time left. For example, percent 0.25 with maxTime 8 gives
        // currentTime 6 and a bar of 0.25. Values outside 0 to 1 put currentTime outside 0 to
        // maxTime.
        currentTime = maxTime * (1 - percent);
        loadingbar.value = 1 - (currentTime / maxTime);
    }

    void Update () {
        if (isFrameCount) {
            if (currentFrameCount > 0) {
                currentFrameCount--;
                // The float cast avoids integer division, which would only ever yield 0 or 1. With
                // maxFrameCount 60 and 15 frames left, the bar shows 0.75.
                loadingbar.value = 1 - (currentFrameCount / (float)maxFrameCount);
            } else {
                loadingbar.value = 1f;
                // isTargetCalled makes the message go out a single time, even though this branch
                // repeats every frame after the count runs out.
                if (!isTargetCalled) {
                    parentTarget.SendMessage(completeFuncName, SendMessageOptions.DontRequireReceiver);
                    isTargetCalled = true;
                }
            }
        } else {
            if (currentTime > 0) {
                // currentTime can step slightly below zero on the last frame; the next frame pins
                // the bar at 1.
                currentTime -= Time.deltaTime;
                loadingbar.value = 1 - (currentTime / maxTime);
            } else {
                loadingbar.value = 1f;
            }
        }
    }

    /// <summary>
    /// Clones nameLabel under labelPanel, places the copy at (2000, -2000) far from the other
    /// labels, and fills it with a long fixed string. The copy stays in place afterwards.
    /// </summary>
    void SetDummyLabel () {
        GameObject dummy = NGUITools.AddChild(mainPanel.FindChild("labelPanel").gameObject, nameLabel.gameObject);
        dummy.transform.localPosition = new Vector3(2000.0f, -2000.0f, 0.0f);
        UILabel dummyLabel = dummy.GetComponent<UILabel>();
      dummyLabel.text =
              "가각간갇갈갉갊감갑값갓갔강갖갗같갚갛개객갠갤갬갭갯갰갱갸갹갼걀걋걍걔걘걜거걱건걷걸걺검겁것겅겆겉겊겋게겐겔겜겝겟겠겡겨격겪견겯결겸겹겻겼경곁계곈곌곕곗고곡곤곧골곪곬곯곰곱곳공곶과곽관괄괆괌괍괏광괘괜괠괩괬괭괴괵괸괼굄굅굇굉교굔굘굡굣구국군굳굴굵굶굻굼굽굿궁궂궈궉권궐궜궝궤궷귀귁귄귈귐귑귓규균귤그극근귿글긁금급긋긍긔기긱긴긷길긺김깁깃깅깆깊까깍깎깐깔깖깜깝깟깠깡깥깨깩깬깰깸깹깻깼깽꺄꺅꺌꺼꺽꺾껀껄껌껍껏껐껑께껙껜껨껫껭껴껸껼꼇꼈꼍꼐꼬꼭꼰꼲꼴꼼꼽꼿꽁꽂꽃꽈꽉꽐꽜꽝꽤꽥꽹꾀꾄꾈꾐꾑꾕꾜꾸꾹꾼꿀꿇꿈꿉꿋꿍꿎꿔꿜꿨꿩꿰꿱꿴꿸뀀뀁뀄뀌뀐뀔뀜뀝뀨끄끅끈끊끌끎끓끔끕끗끙끝끼끽낀낄낌낍낏낑나낙낚난낟날낡낢남납낫났낭낮낯낱낳내낵낸낼냄냅냇냈냉냐냑냔냘냠냥너넉넋넌널넒넓넘넙넛넜넝넣네넥넨넬넴넵넷넸넹녀녁년녈념녑녔녕녘녜녠노녹논놀놂놈놉놋농높놓놔놘놜놨뇌뇐뇔뇜뇝뇟뇨뇩뇬뇰뇹뇻뇽누눅눈눋눌눔눕눗눙눠눴눼뉘뉜뉠뉨뉩뉴뉵뉼늄늅늉느늑는늘늙늚늠늡늣능늦늪늬늰늴니닉닌닐닒님닙닛닝닢다닥닦단닫달닭닮닯닳담답닷닸당닺닻닿대댁댄댈댐댑댓댔댕댜더덕덖던덛덜덞덟덤덥덧덩덫덮데덱덴델뎀뎁뎃뎄뎅뎌뎐뎔뎠뎡뎨뎬도독돈돋돌돎돐돔돕돗동돛돝돠돤돨돼됐되된될됨됩됫됴두둑둔둘둠둡둣둥둬뒀뒈뒝뒤뒨뒬뒵뒷뒹듀듄듈듐듕드득든듣들듦듬듭듯등듸디딕딘딛딜딤딥딧딨딩딪따딱딴딸땀땁땃땄땅땋때땍땐땔땜땝땟땠땡떠떡떤떨떪떫떰떱떳떴떵떻떼떽뗀뗄뗌뗍뗏뗐뗑뗘뗬또똑똔똘똥똬똴뙈뙤뙨뚜뚝뚠뚤뚫뚬뚱뛔뛰뛴뛸뜀뜁뜅뜨뜩뜬뜯뜰뜸뜹뜻띄띈띌띔띕띠띤띨띰띱띳띵라락란랄람랍랏랐랑랒랖랗래랙랜랠램랩랫랬랭랴략랸럇량러럭런럴럼럽럿렀렁렇레렉렌렐렘렙렛렝려력련렬렴렵렷렸령례롄롑롓로록론롤롬롭롯롱롸롼뢍뢨뢰뢴뢸룀룁룃룅료룐룔룝룟룡루룩룬룰룸룹룻룽뤄뤘뤠뤼뤽륀륄륌륏륑류륙륜률륨륩륫륭르륵른를름릅릇릉릊릍릎리릭린릴림립릿링마막만많맏말맑맒맘맙맛망맞맡맣매맥맨맬맴맵맷맸맹맺먀먁먈먕머먹먼멀멂멈멉멋멍멎멓메멕멘멜멤멥멧멨멩며멱면멸몃몄명몇몌모목몫몬몰몲몸몹못몽뫄뫈뫘뫙뫼묀묄묍묏묑묘묜묠묩묫무묵묶문묻물묽묾뭄뭅뭇뭉뭍뭏뭐뭔뭘뭡뭣뭬뮈뮌뮐뮤뮨뮬뮴뮷므믄믈믐믓미믹민믿밀밂밈밉밋밌밍및밑바박밖밗반받발밝밞밟밤밥밧방밭배백밴밸뱀뱁뱃뱄뱅뱉뱌뱍뱐뱝버벅번벋벌벎범법벗벙벚베벡벤벧벨벰벱벳벴벵벼벽변별볍볏볐병볕볘볜보복볶본볼봄봅봇봉봐봔봤봬뵀뵈뵉뵌뵐뵘뵙뵤뵨부북분붇불붉붊붐붑붓붕붙붚붜붤붰붸뷔뷕뷘뷜뷩뷰뷴뷸븀븃븅브븍븐블븜븝븟비빅빈빌빎빔빕빗빙빚빛빠빡빤빨빪빰빱빳빴빵빻빼빽뺀뺄뺌뺍뺏뺐뺑뺘뺙뺨뻐뻑뻔뻗뻘뻠뻣뻤뻥뻬뼁뼈뼉뼘뼙뼛뼜뼝뽀뽁뽄뽈뽐뽑뽕뾔뾰뿅뿌뿍뿐뿔뿜뿟뿡쀼쁑쁘쁜쁠쁨쁩삐삑삔삘삠삡삣삥사삭삯산삳살삵삶삼삽삿샀상샅새색샌샐샘샙샛샜생샤샥샨샬샴샵샷샹섀섄섈섐섕서석섞섟선섣설섦섧섬섭섯섰성섶세섹센셀셈셉셋셌셍셔셕션셜셤셥셧셨셩셰셴셸솅소속솎손솔솖솜솝솟송솥솨솩솬솰솽쇄쇈쇌쇔쇗쇘쇠쇤쇨쇰쇱쇳쇼쇽숀숄숌숍숏숑수숙순숟술숨숩숫숭숯숱숲숴쉈쉐쉑쉔쉘쉠쉥쉬쉭쉰쉴쉼쉽쉿슁슈슉슐슘슛슝스슥슨슬슭슴습슷승시식신싣실싫심십싯싱싶싸싹싻싼쌀쌈쌉쌌쌍쌓쌔쌕쌘쌜쌤쌥쌨쌩썅써썩썬썰썲썸썹썼썽쎄쎈쎌쏀쏘쏙쏜쏟쏠쏢쏨쏩쏭쏴쏵쏸쐈쐐쐤쐬쐰쐴쐼쐽쑈쑤쑥쑨쑬쑴쑵쑹쒀쒔쒜쒸쒼쓩쓰쓱쓴쓸쓺쓿씀씁씌씐씔씜씨씩씬씰씸씹씻씽아악안앉않알앍앎앓암압앗았앙앝앞애액앤앨앰앱앳앴앵야약얀얄얇얌얍얏양얕얗얘얜얠얩어억언얹얻얼얽얾엄업없엇었엉엊엌엎에엑엔엘엠엡엣엥여역엮연열엶엷염엽엾엿였영옅옆옇예옌옐옘옙옛옜오옥온올옭옮옰옳옴옵옷옹옻와왁완왈왐왑왓왔왕왜왝왠왬왯왱외왹왼욀욈욉욋욍요욕욘욜욤욥욧용우욱운울욹욺움웁웃웅워웍원월웜웝웠웡웨웩웬웰웸웹웽위윅윈윌윔윕윗윙유육윤율윰윱윳융윷으윽은을읊음읍읏응읒읓읔읕읖읗의읜읠읨읫이익인일읽읾잃임입잇있잉잊잎자작잔잖잗잘잚잠잡잣잤장잦재잭잰잴잼잽잿쟀쟁쟈쟉쟌쟎쟐쟘쟝쟤쟨쟬저적전절젊점접젓정젖제젝젠젤젬젭젯젱져젼졀졈졉졌졍졔조족존졸졺좀좁좃종좆좇좋좌좍좔좝좟좡좨좼좽죄죈죌죔죕죗죙죠죡죤죵주죽준줄줅줆줌줍줏중줘줬줴쥐쥑쥔쥘쥠쥡쥣쥬쥰쥴쥼즈즉즌즐즘즙즛증지직진짇질짊짐집짓징짖짙짚짜짝짠짢짤짧짬짭짯짰짱째짹짼쨀쨈쨉쨋쨌쨍쨔쨘쨩쩌쩍쩐쩔쩜쩝쩟쩠쩡쩨쩽쪄쪘쪼쪽쫀쫄쫌쫍쫏쫑쫓쫘쫙쫠쫬쫴쬈쬐쬔쬘쬠쬡쭁쭈쭉쭌쭐쭘쭙쭝쭤쭸쭹쮜쮸쯔쯤쯧쯩찌찍찐찔찜찝찡찢찧차착찬찮찰참찹찻찼창찾채책챈챌챔챕챗챘챙챠챤챦챨챰챵처척천철첨첩첫첬청체첵첸첼쳄쳅쳇쳉쳐쳔쳤쳬쳰촁초촉촌촐촘촙촛총촤촨촬촹최쵠쵤쵬쵭쵯쵱쵸춈추축춘출춤춥춧충춰췄췌췐취췬췰췸췹췻췽츄츈츌츔츙츠측츤츨츰츱츳층치칙친칟칠칡침칩칫칭카칵칸칼캄캅캇캉캐캑캔캘캠캡캣캤캥캬캭컁커컥컨컫컬컴컵컷컸컹케켁켄켈켐켑켓켕켜켠켤켬켭켯켰켱켸코콕콘콜콤콥콧콩콰콱콴콸쾀쾅쾌쾡쾨쾰쿄쿠쿡쿤쿨쿰쿱쿳쿵쿼퀀퀄퀑퀘퀭퀴퀵퀸퀼큄큅큇큉큐큔큘큠크큭큰클큼큽킁키킥킨킬킴킵킷킹타탁탄탈탉탐탑탓탔탕태택탠탤탬탭탯탰탱탸턍터턱턴털턺텀텁텃텄텅테텍텐텔템텝텟텡텨텬텼톄톈토톡톤톨톰톱톳통톺톼퇀퇘퇴퇸툇툉툐투툭툰툴툼툽툿퉁퉈퉜퉤튀튁튄튈튐튑튕튜튠튤튬튱트특튼튿틀틂틈틉틋틔틘틜틤틥티틱틴틸팀팁팃팅파팍팎판팔팖팜팝팟팠팡팥패팩팬팰팸팹팻팼팽퍄퍅퍼퍽펀펄펌펍펏펐펑페펙펜펠펨펩펫펭펴편펼폄폅폈평폐폘폡폣포폭폰폴폼폽폿퐁퐈퐝푀푄표푠푤푭푯푸푹푼푿풀풂품풉풋풍풔풩퓌퓐퓔퓜퓟퓨퓬퓰퓸퓻퓽프픈플픔픕픗피픽핀필핌핍핏핑하학한할핥함합핫항해핵핸핼햄햅햇했행햐향허헉헌헐헒험헙헛헝헤헥헨헬헴헵헷헹혀혁현혈혐협혓혔형혜혠혤혭호혹혼홀홅홈홉홋홍홑화확환활홧황홰홱홴횃횅회획횐횔횝횟횡효횬횰횹횻후훅훈훌훑훔훗훙훠훤훨훰훵훼훽휀휄휑휘휙휜휠휨휩휫휭휴휵휸휼흄흇흉흐흑흔흖흗흘흙흠흡흣흥흩희흰흴흼흽힁히힉힌힐힘힙힛힝"
      ;

    }
}
