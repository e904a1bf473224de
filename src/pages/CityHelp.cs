/*
 * Generates static HTML pages for a fixed set of place names and one index page that links to
 * them. GetCityList walks the static name arrays group by group. For each name it writes a page
 * built from the htmlstr template with the name substituted, and it appends a link for that name
 * to a grouped index fragment. It then writes pages for the province-level names, reads two
 * optional pipe-separated text files into a second fragment, and fills both fragments into the
 * htmlstr2 template to write changecity.html. ReadFromFile and WriteToFile do the disk I/O with
 * the system default encoding, and GetCityList relies on HttpContext.Current to map two virtual
 * paths, so it must run inside an ASP.NET request.
 */
using System;
using System.Web;
using System.IO;
using System.Text;

namespace nest.admin.pages
{
    /// <summary>
    /// Holds the name lists as public static, mutable arrays. GetCityList reads them fresh on every
    /// call, so any code that changes an element changes the pages and links the next call
    /// produces.
    /// </summary>
    public class CityHelp
    {
        /// <summary>
        /// Names emitted under the A group of the index. Each entry becomes one link and one page
        /// file whose name is GetPinyin of the entry with ASCII spaces removed. The order here is
        /// the order of the links in the index.
        /// </summary>
        public static string[] aCitiesStrings = new string[]{"合肥","芜湖","蚌埠","淮南","马鞍山","淮北","铜陵","安庆","黄山","滁州",
            "阜阳","宿州","巢湖","六安","亳州","池州","宣城","瑶海区","庐阳区","蜀山区","包河区",
            "长丰县","肥东县","肥西县",
            "镜湖区","马塘区","新芜区","鸠江区","芜湖县","繁昌县","南陵县",
            "龙子湖区","蚌山区","禹会区","淮上区","怀远县","五河县","固镇县",
            "大通区","田家庵区","谢家集区","八公山区","潘集区","凤台县",
            "金家庄区","花山区","雨山区","当涂县",
            "杜集区","相山区","烈山区","濉溪县",
            "铜官山区","狮子山区","铜陵县",
            "迎江区","大观区","怀宁县","枞阳县","潜山县","太湖县","宿松县","望江县","岳西县",
            "桐城",
            "屯溪区","黄山区","徽州区","歙县","休宁县","黟　县","祁门县",
            "琅琊区","南谯区","来安县","全椒县","定远县","凤阳县",
            "天长","明光",
            "颍州区","颍东区","颍泉区","临泉县","太和县","阜南县","颍上县","界首",
            "墉桥区","砀山县","灵璧县",
            "居巢区","庐江县","无为县","含山县",
            "金安区","裕安区","霍邱县","舒城县","金寨县","霍山县",
            "谯城区","涡阳县","蒙城县","利辛县",
            "贵池区","东至县","石台县","青阳县",
            "宣州区","郎溪县","广德县","绩溪县","旌德县","宁国"
        };

        /// <summary>
        /// Names for the B group. The list holds only district-level names; the page for the
        /// province-level name in the B header comes from the otherStrings loop instead.
        /// </summary>
        public static string[] bCitiesStrings = new string[] { "东城区", "西城区", "崇文区", "宣武区", "朝阳区", "丰台区", "石景山区", "海淀区", "门头沟区", "房山区", "通州区", "顺义区", "昌平区", "大兴区", "怀柔区", "平谷区" };

        /// <summary>
        /// Names for the C group. The C header links to chongqing.html, and because 重庆 is in
        /// neither this list nor otherStrings, that page is written by a separate explicit call
        /// near the end of GetCityList.
        /// </summary>
        public static string[] cCitiesStrings = new string[]{"万州区","涪陵区","渝中区","大渡口区","江北区","沙坪坝区","九龙坡区","南岸区",
        "北碚区","万盛区","双桥区","渝北区","巴南区","黔江区","长寿区",
        "綦江县","潼南县","铜梁县","大足县","荣昌县","璧山县",
        "梁平县","城口县","丰都县","垫江县","武隆县","忠县","开县","云阳县","奉节县","巫山县","巫溪县",
        "江津","合川","永川","南川"};
        
        /// <summary>
        /// Names for the F group: cities first, then their districts and counties, all flattened
        /// into one run of links inside the same dd element.
        /// </summary>
        public static string[] fCitiesStrings = new string[] { "福州","厦门","莆田","三明","泉州","漳州","南平","龙岩","宁德",
            "鼓楼区","台江区","仓山区","马尾区","晋安区","闽侯县","连江县","罗源县","闽清县","永泰县","平潭县","福清","长乐",
            "思明区","海沧区","湖里区","集美区","同安区","翔安区","城厢区","涵江区","荔城区","秀屿区","仙游县",
            "梅列区","三元区","明溪县","清流县","宁化县","大田县","尤溪县","沙县","将乐县","泰宁县","建宁县","永安",
            "鲤城区","丰泽区","洛江区","泉港区","惠安县","安溪县","永春县","德化县","金门县","石狮","晋江","南安",
            "芗城区","龙文区","云霄县","漳浦县","诏安县","长泰县","东山县","南靖县","平和县","华安县","龙海",
            "延平区","顺昌县","浦城县","光泽县","松溪县","政和县","邵武","武夷山","建瓯","建阳",
            "新罗区","长汀县","永定县","上杭县","武平县","连城县","漳平",
            "蕉城区","霞浦县","古田县","屏南县","寿宁县","周宁县","柘荣县","福安","福鼎" };
        /// <summary>
        /// First of the four arrays written into the single G group. GetCityList runs them in the
        /// order gCitiesStrings, gCitiesStrings2, gCitiesStrings3, gCitiesStrings4, which matches
        /// the order of the four province links in the G header. The links of the four lists follow
        /// each other with no separator.
        /// </summary>
        public static string[] gCitiesStrings = new string[] { "兰州","嘉峪关","金昌","白银","天水","武威","张掖","平凉","酒泉","庆阳","定西","陇南",
            "城关区","七里河区","西固区","安宁区","红古区","永登县","皋兰县","榆中县",
            "金川区","永昌县",
            "白银区","平川区","靖远县","会宁县","景泰县",
            "秦城区","北道区","清水县","秦安县","甘谷县","武山县","张家川回族自治县",
            "凉州区","民勤县","古浪县","天祝藏族自治县",
            "甘州区","肃南裕固族自治县","民乐县","临泽县","高台县","山丹县",
            "崆峒区","泾川县","灵台县","崇信县","华亭县","庄浪县","静宁县",
            "肃州区","金塔县","安西县","肃北蒙古族自治县","阿克塞哈萨克族自治县","玉门","敦煌",
            "西峰区","庆城县","环县","华池县","合水县","正宁县","宁县","镇原县",
            "安定区","通渭县","陇西县","渭源县","临洮县","漳县","岷县",
            "武都区","成县","文县","宕昌县","康县","西和县","礼县","徽县","两当县",
            "临夏","临夏县","康乐县","永靖县","广河县","和政县","合作","临潭县","卓尼县","舟曲县","迭部县","玛曲县","碌曲县","夏河县"
        };
        /// <summary>
        /// Second G-group list. Some names here also occur in other arrays; one district name is
        /// shared with gCitiesStrings4, for example. A repeated name maps to the same page file,
        /// which is written again with identical content, while the index shows the link once per
        /// occurrence.
        /// </summary>
        public static string[] gCitiesStrings2 = new string[]{
            "广州","韶关","深圳","珠海","汕头","佛山","江门","湛江","茂名","肇庆","惠州","梅州","汕尾","河源","阳江","清远","东莞","中山","潮州","揭阳","云浮",
            "东山区","荔湾区","越秀区","海珠区","天河区","芳村区","白云区","黄埔区","番禺区","花都区","增城","从化",
            "武江区","浈江区","曲江区","始兴县","仁化县","翁源县","乳源瑶族自治县","新丰县","乐昌","南雄",
            "罗湖区","福田区","南山区","宝安区","龙岗区","盐田区",
            "香洲区","斗门区","金湾区",
            "龙湖区","金平区","濠江区","潮阳区","潮南区","澄海区","南澳县",
            "禅城区","南海区","顺德区","三水区","高明区",
            "蓬江区","江海区","新会区","台山","开平","鹤山","恩平",
            "赤坎区","霞山区","坡头区","麻章区","遂溪县","徐闻县","廉江","雷州","吴川",
            "茂南区","茂港区","电白县","高州","化州","信宜",
            "端州区","鼎湖区","广宁县","怀集县","封开县","德庆县","高要","四会",
            "惠城区","惠阳区","博罗县","惠东县","龙门县",
            "梅江区","大埔县","丰顺县","五华县","平远县","蕉岭县","兴宁",
            "海丰县","陆河县","陆丰",
            "源城区","紫金县","龙川县","连平县","和平县","东源县",
            "江城区","阳西县","阳东县","阳春",
            "清城区","佛冈县","阳山县",
            "湘桥区","潮安县","饶平县",
            "榕城区","揭东县","揭西县","惠来县","普宁",
            "云城区","新兴县","郁南县","云安县","罗定" };
        /// <summary>
        /// Third G-group list, emitted after gCitiesStrings2. As in the other G lists, spaces are
        /// stripped from both the link text and the substituted page text.
        /// </summary>
        public static string[] gCitiesStrings3 = new string[]{
            "南宁","柳州","桂林","梧州","北海","防城港","钦州","贵港","玉林","百色","贺州","河池","来宾","崇左",
            "兴宁区","青秀区","江南区","西乡塘区","良庆区","邕宁区","武鸣县","隆安县","马山县","上林县","宾阳县","横　县",
            "城中区","鱼峰区","柳南区","柳北区","柳江县","柳城县","鹿寨县","融安县",
            "秀峰区","叠彩区","象山区","七星区","雁山区","阳朔县","临桂县","灵川县","全州县","兴安县","永福县","灌阳县","龙胜各族自治县","资源县","平乐县","荔蒲县",
            "万秀区","蝶山区","长洲区","苍梧县","藤县","蒙山县","岑溪",
            "海城区","银海区","铁山港区","合浦县",
            "港口区","防城区","上思县","东兴",
            "钦南区","钦北区","灵山县","浦北县",
            "港北区","港南区","覃塘区","平南县","桂平",
            "玉州区","容县","陆川县","博白县","兴业县","北流",
            "右江区","田阳县","田东县","平果县","德保县","靖西县","那坡县","凌云县","乐业县","田林县","西林县",
            "八步区","昭平县","钟山县",
            "金城江区","南丹县","天峨县","凤山县","东兰县",
            "兴宾区","忻城县","象州县","武宣县",
            "江洲区","扶绥县","宁明县","龙州县","大新县","天等县","凭祥" };

        public static string[] gCitiesStrings4 = new string[]{"贵阳","六盘水","遵义","安顺","铜仁地区","毕节","黔东南","黔西南","黔南",
        "南明区","云岩区","花溪区","乌当区","白云区","小河区","开阳县","息烽县","修文县","清镇",
        "钟山区","六枝特区","水城县","盘　县",
        "红花岗区","汇川区","遵义县","桐梓县","绥阳县","正安县","道真仡佬族苗族自治县","务川仡佬族苗族自治县","凤冈县","湄潭县","余庆县","习水县","赤水","仁怀",
        "西秀区","平坝县","普定县","江口县","玉屏侗族自治县","石阡县","思南县",
        "兴义","兴仁县","普安县","晴隆县","贞丰县","望谟县","册亨县","安龙县",
        "大方县","黔西县","金沙县","织金县","纳雍县","威宁彝族回族苗族自治县","赫章县",
        "凯里","黄平县","施秉县","三穗县","镇远县","岑巩县","天柱县","锦屏县","剑河县","台江县","黎平县","榕江县","从江县","雷山县","麻江县","丹寨县",
        "都匀","福泉","荔波县","贵定县","瓮安县","独山县","平塘县","罗甸县","长顺县","龙里县","惠水县"};
        /// <summary>
        /// Smallest of the six H-group arrays, with six names. It is emitted first, before
        /// hCitiesStrings2 through hCitiesStrings6, in the order the H header lists its six
        /// province links.
        /// </summary>
        public static string[] hCitiesStrings = new string[]{
            "海口","三亚","秀英区","龙华区","琼山区","美兰区"
        };

        /// <summary>
        /// Contains repeated names; one district name occurs three times. Each repeat produces the
        /// same page file name and the same page content, so the later WriteToFile overwrites the
        /// earlier one with identical text. The index, however, gets one link per occurrence, which
        /// means three identical links in that case.
        /// </summary>
        public static string[] hCitiesStrings2 = new string[]{"石家庄","唐山","秦皇岛","邯郸","邢台","保定","张家口","承德","沧州","廊坊","衡水",
        "长安区","桥东区","桥西区","新华区","井陉矿区","裕华区","井陉县","正定县","栾城县","行唐县","灵寿县","高邑县","深泽县","赞皇县","无极县","平山县","元氏县","赵县",
        "辛集","藁城","晋州","新乐","鹿泉",
        "路南区","路北区","古冶区","开平区","丰南区","丰润区","滦南县","乐亭县","迁西县","玉田县","唐海县",
        "遵化","迁安",
        "海港区","山海关区","北戴河区","青龙满族自治县","昌黎县","抚宁县","卢龙县",
        "邯山区","丛台区","复兴区","峰峰矿区","邯郸县","临漳县","成安县","大名县","涉县","磁县","肥乡县","永年县","邱县","鸡泽县","广平县","馆陶县","魏县","曲周县","武安",
        "桥东区","桥西区","邢台县","临城县","内丘县","柏乡县","隆尧县","任县","南和县","宁晋县","巨鹿县","新河县","广宗县","平乡县","威县","清河县","临西县","南宫","沙河",
        "新区","北区","南区","满城县","清苑县","涞水县","阜平县","徐水县","定兴县","唐县","高阳县","容城县","涞源县","望都县","安新县","易县","曲阳县","顺平县","博野县","雄县","涿州","定州","安国","高碑店",
        "桥东区","桥西区","宣化区","下花园区","宣化县","张北县","康保县","沽源县","尚义县","阳原县","怀安县","万全县","怀来县","涿鹿县","赤城县","崇礼县",
        "双桥区","双滦区","鹰手营子矿区","承德县","兴隆县","平泉县","滦平县","隆化县",
        "新华区","运河区","东光县","海兴县","盐山县","肃宁县","南皮县","吴桥县",
        "安次区","广阳区","固安县","永清县","香河县","大城县","文安县",
        "桃城区","枣强县","武邑县","武强县","饶阳县","安平县","故城县","阜城县","冀州","深州"};

        public static string[] hCitiesStrings3 = new string[]{ "哈尔滨","齐齐哈尔","鸡西","鹤岗","双鸭山","大庆","伊春","佳木斯","七台河","牡丹江","黑河","绥化","大兴安岭",
            "道里区","南岗区","道外区","香坊区","动力区","平房区","松北区","呼兰区","依兰县","方正县","宾县","巴彦县","木兰县","通河县","延寿县","阿城","双城","尚志","五常",
            "龙沙区","建华区","铁锋区","昂昂溪区","富拉尔基区","碾子山区","梅里斯达斡尔族区","龙江县","依安县","泰来县","甘南县","富裕县","克山县","克东县","拜泉县","讷河",
            "鸡冠区","恒山区","滴道区","梨树区","城子河区","麻山区","鸡东县","虎林","密山",
            "向阳区","工农区","南山区","兴安区","东山区","兴山区","萝北县","绥滨县",
            "尖山区","岭东区","四方台区","宝山区","集贤县","友谊县","宝清县","饶河县",
            "萨尔图区","龙凤区","让胡路区","红岗区","大同区","肇州县","肇源县","林甸县",
            "伊春区","南岔区","友好区","西林区","翠峦区","新青区","美溪区","金山屯区","五营区","乌马河区","汤旺河区","带岭区","乌伊岭区","红星区","上甘岭区","嘉荫县","铁力",
            "永红区","向阳区","前进区","东风区","桦南县","桦川县","汤原县","抚远县","同江","富锦",
            "新兴区","桃山区","茄子河区","勃利县",
            "东安区","阳明区","爱民区","西安区","东宁县","林口县","绥芬河","海林","宁安","穆棱",
            "爱辉区","嫩江县","逊克县","孙吴县","北安","五大连池",
            "北林区","望奎县","兰西县","青冈县","庆安县","明水县","绥棱县","安达","肇东","海伦",
            "呼玛县","塔河县","漠河县" };

        public static string[] hCitiesStrings4 = new string[]{ "郑州","开封","洛阳","平顶山","安阳","鹤壁","新乡","焦作","濮阳","许昌","漯河","三门峡","南阳","商丘","信阳","周口","驻马店",
            "中原区","二七区","管城回族区","金水区","上街区","邙山区","中牟县","巩义","荥阳","新密","新郑","登封",
            "龙亭区","顺河回族区","鼓楼区","南关区","郊区","杞县","通许县","尉氏县","开封县","兰考县",
            "老城区","西工区","廛河回族区","涧西区","吉利区","洛龙区","孟津县","新安县","栾川县","嵩县","汝阳县","宜阳县","洛宁县","伊川县","偃师",
            "新华区","卫东区","石龙区","湛河区","宝丰县","叶县","鲁山县","郏县","舞钢","汝州",
            "文峰区","北关区","殷都区","龙安区","安阳县","汤阴县","滑县","内黄县","林州",
            "鹤山区","山城区","淇滨区","浚县","淇县",
            "红旗区","卫滨区","凤泉区","牧野区","新乡县","获嘉县","原阳县","延津县","封丘县","长垣县","卫辉","辉县",
            "解放区","中站区","马村区","山阳区","修武县","博爱县","武陟县","温　县","济源","沁阳","孟州",
            "华龙区","清丰县","南乐县","范县","台前县","濮阳县",
            "魏都区","许昌县","鄢陵县","襄城县","禹州","长葛",
            "源汇区","郾城区","召陵区","舞阳县","临颍县",
            "湖滨区","渑池县","卢氏县","义马","灵宝",
            "宛城区","卧龙区","南召县","方城县","西峡县","镇平县","内乡县","淅川县","社旗县","唐河县","新野县","桐柏县","邓州",
            "梁园区","睢阳区","民权县","睢县","宁陵县","柘城县","虞城县","夏邑县","永城",
            "师河区","平桥区","罗山县","光山县","新县","商城县","固始县","潢川县","淮滨县","息县",
            "川汇区","扶沟县","西华县","商水县","沈丘县","郸城县","淮阳县","太康县","鹿邑县","项城",
            "驿城区","西平县","上蔡县","平舆县","正阳县","确山县","泌阳县","汝南县","遂平县","新蔡县"};
        public static string[] hCitiesStrings5 = new string[]{"长沙","株洲","湘潭","衡阳","邵阳","岳阳","常德","张家界","益阳","郴州","永州","怀化","娄底",
            "芙蓉区","天心区","岳麓区","开福区","雨花区","长沙县","望城县","宁乡县","浏阳","荷塘区","芦淞区","石峰区","天元区","株洲县","攸县","茶陵县","炎陵县","醴陵",
            "雨湖区","岳塘区","湘潭县","湘乡","韶山",
            "珠晖区","雁峰区","石鼓区","蒸湘区","南岳区","衡阳县","衡南县","衡山县","衡东县","祁东县","耒阳","常宁",
            "双清区","大祥区","北塔区","邵东县","新邵县","邵阳县","隆回县","洞口县","绥宁县","新宁县","城步苗族自治县","武冈",
            "岳阳楼区","云溪区","君山区","岳阳县","华容县","湘阴县","平江县","汨罗","临湘",
            "武陵区","鼎城区","安乡县","汉寿县","澧县","临澧县","桃源县","石门县","永定区","武陵源区","慈利县","桑植县",
            "资阳区","赫山区","南县","桃江县","安化县","沅江",
            "北湖区","苏仙区","桂阳县","宜章县","永兴县","嘉禾县","临武县","汝城县","桂东县","安仁县","资兴",
            "芝山区","冷水滩区","祁阳县","东安县","双牌县","道县","江永县","宁远县","蓝山县","新田县",
            "鹤城区","中方县","沅陵县","辰溪县","溆浦县","会同县",
            "娄星区","双峰县","新化县","冷水江","涟源","吉首","泸溪县","凤凰县","花垣县","保靖县","古丈县","永顺县","龙山县" };
        public static string[] hCitiesStrings6 = new string[]{"武汉","黄石","十堰","宜昌","襄樊","鄂州","荆门","孝感","荆州","黄冈","咸宁","随州","恩施","仙桃","潜江","天门","神农架",
            "江岸区","江汉区","乔口区","汉阳区","武昌区","青山区","洪山区","东西湖区","汉南区","蔡甸区","江夏区","黄陂区","新洲区",
            "黄石港区","西塞山区","下陆区","铁山区","阳新县","大冶",
            "茅箭区","张湾区","郧县","郧西县","竹山县","竹溪县","丹江口",
            "西陵区","伍家岗区","点军区","猇亭区","夷陵区","远安县","兴山县","秭归县","长阳土家族自治县","五峰土家族自治县","宜都","当阳","枝江",
            "襄城区","樊城区","襄阳区","南漳县","谷城县","保康县","老河口","枣阳","宜城",
            "梁子湖区","华容区","鄂城区",
            "东宝区","掇刀区","京山县","沙洋县","钟祥",
            "孝南区","孝昌县","大悟县","云梦县","应城","安陆","汉川",
            "沙区","荆州区","公安县","监利县","江陵县","石首","洪湖","松滋",
            "黄州区","团风县","红安县","罗田县","英山县","浠水县","蕲春县","黄梅县","麻城","武穴",
            "咸安区","嘉鱼县","通城县","崇阳县","通山县","赤壁",
            "曾都区","广水"
        };

        /// <summary>
        /// The J group is built from this array, jCitiesStrings2 and jCitiesStrings3, in that
        /// order, all inside one dd. This array also repeats one district name, so that page is
        /// written twice.
        /// </summary>
        public static string[] jCitiesStrings = new string[] { "南京","无锡","徐州","常州","苏州","南通","连云港","淮安","盐城","扬州","镇江","泰州","宿迁",
            "玄武区","白下区","秦淮区","建邺区","鼓楼区","下关区","浦口区","栖霞区","雨花台区","江宁区","六合区","溧水县","高淳县",
            "崇安区","南长区","北塘区","锡山区","惠山区","滨湖区","江阴","宜兴",
            "鼓楼区","云龙区","九里区","贾汪区","泉山区","丰县","沛县","铜山县","睢宁县","新沂","邳州",
            "天宁区","钟楼区","戚墅堰区","新北区","武进区","溧阳","金坛",
            "沧浪区","平江区","金阊区","虎丘区","吴中区","相城区","常熟","张家港","昆山","吴江","太仓",
            "崇川区","港闸区","海安县","如东县","启东","如皋","通州","海门",
            "连云区","新浦区","海州区","赣榆县","东海县","灌云县","灌南县",
            "清河区","楚州区","淮阴区","清浦区","涟水县","洪泽县","盱眙县","金湖县",
            "亭湖区","盐都区","响水县","滨海县","阜宁县","射阳县","建湖县","东台","大丰",
            "广陵区","邗江区","宝应县","仪征","高邮","江都",
            "京口区","润州区","丹徒区","丹阳","扬中","句容",
            "海陵区","高港区","兴化","靖江","泰兴","姜堰",
            "宿城区","宿豫区","沭阳县","泗阳县","泗洪县"
        };
        public static string[] jCitiesStrings2 = new string[]{ "南昌","景德镇","萍乡","九江","新余","鹰潭","赣州","吉安","宜春","抚州","上饶",
        "东湖区","西湖区","青云谱区","湾里区","青山湖区","南昌县","新建县","安义县","进贤县",
        "昌江区","珠山区","浮梁县","乐平",
        "安源区","湘东区","莲花县","上栗县","芦溪县",
        "庐山区","浔阳区","九江县","武宁县","修水县","永修县","德安县","星子县","都昌县","湖口县","彭泽县","瑞昌",
        "渝水区","分宜县",
        "月湖区","余江县","贵溪",
        "章贡区","赣县","信丰县","大余县","上犹县","崇义县","安远县","龙南县","定南县","全南县","宁都县","于都县","兴国县","会昌县","寻乌县","石城县","瑞金","南康",
        "吉州区","青原区","吉安县","吉水县","峡江县","新干县","永丰县","泰和县","遂川县","万安县","安福县","永新县","井冈山",
        "袁州区","奉新县","万载县","上高县","宜丰县","靖安县","铜鼓县","丰城","樟树","高安",
        "临川区","南城县","黎川县","南丰县","崇仁县","乐安县","宜黄县","金溪县","资溪县","东乡县","广昌县",
        "信州区","上饶县","广丰县","玉山县","铅山县","横峰县","弋阳县","余干县","鄱阳县","万年县","婺源县","德兴" };

        /// <summary>
        /// Last J-group array, emitted directly after jCitiesStrings2 with no separator between
        /// them.
        /// </summary>
        public static string[] jCitiesStrings3 = new string[]{"长春","四平","辽源","通化","白山","松原","白城","延边",
        "南关区","宽城区","朝阳区","二道区","绿园区","双阳区","农安县","九台","榆树","德惠",
        "昌邑区","龙潭区","船营区","丰满区","永吉县","蛟河","桦甸","舒兰","磐石",
        "铁西区","铁东区","梨树县","伊通满族自治县","双辽",
        "龙山区","西安区","东丰县","东辽县",
        "东昌区","二道江区","通化县","辉南县","柳河县","梅河口","集安",
        "八道江区","抚松县","靖宇县","长白朝鲜族自治县","江源县","临江",
        "宁江区","前郭尔罗斯蒙古族自治县","长岭县","乾安县","扶余县",
        "洮北区","镇赉县","通榆县","洮南","大安",
        "图们","敦化","珲春","龙井","和龙","汪清县","安图县"
        };
        /// <summary>
        /// Holds a repeated district name, so the same page is written twice and the L group shows
        /// its link twice.
        /// </summary>
        public static string[] lCitiesStrings = new string[]{ "沈阳","大连","鞍山","抚顺","本溪","丹东","锦州","营口","阜新","辽阳","盘锦","铁岭","葫芦岛",
        "和平区","沈河区","大东区","皇姑区","铁西区","苏家屯区","东陵区","新城子区","于洪区","辽中县","康平县","法库县","新民",
        "中山区","西岗区","沙河口区","甘井子区","旅顺口区","金州区","长海县","瓦房店","普兰店","庄河",
        "铁东区","铁西区","立山区","千山区","台安县","岫岩满族自治县","海城",
        "新抚区","东洲区","望花区","顺城区","抚顺县",
        "平山区","溪湖区","明山区","南芬区",
        "元宝区","振兴区","振安区","宽甸满族自治县","东港","凤城",
        "古塔区","凌河区","太和区","黑山县","义县","凌海","北宁",
        "站前区","西区","鲅鱼圈区","老边区","盖州","大石桥",
        "海州区","新邱区","太平区","清河门区","细河区",
        "白塔区","文圣区","宏伟区","弓长岭区","太子河区","辽阳县","灯塔",
        "双台子区","兴隆台区","大洼县","盘山县",
        "银州区","清河区","铁岭县","西丰县","昌图县","调兵山","开原",
        "双塔区","龙城区","朝阳县","建平县","喀喇沁左翼蒙古族自治县","北票","凌源",
        "连山区","龙港区","南票区","绥中县","建昌县","兴城"
        };
        public static string[] nCitiesStrings = new string[]{ "银川","石嘴山","吴忠","固原","中卫",
        "兴庆区","西夏区","金凤区","永宁县","贺兰县","灵武",
        "大武口区","惠农区","平罗县",
        "利通区","盐池县","同心县","青铜峡",
        "原州区","西吉县","隆德县","泾源县","彭阳县",
        "海原县","沙坡头区","中宁县"
        };
        public static string[] qCitiesStrings = new string[]{ "西宁","海东","海北","黄南","果洛","玉树",
        "湟中县","湟源县","平安县","祁连县","海晏县","刚察县",
        "同仁县","尖扎县","泽库县","共和县",
        "同德县",
        "贵德县",
        "兴海县","贵南县",
        "玛沁县","班玛县","甘德县","达日县","久治县","玛多县",
        "杂多县","称多县","治多县","囊谦县"

        };
        /// <summary>
        /// First of the four S-group arrays. They are emitted in the order sCitiesStrings,
        /// sCitiesStrings2, sCitiesStrings3, sCitiesStrings4, which matches the province links in
        /// the S header.
        /// </summary>
        public static string[] sCitiesStrings = new string[]{ "西安","铜川","宝鸡","咸阳","渭南","延安","汉中","榆林","安康","商洛",
        "新城区","碑林区","莲湖区","灞桥区","未央区","雁塔区","阎良区","临潼区","长安区","蓝田县","周至县",
        "王益区","印台区","耀州区","宜君县",
        "渭滨区","金台区","陈仓区","凤翔县","岐山县","扶风县","千阳县","麟游县","太白县",
        "秦都区","杨凌区","渭城区","三原县","泾阳县","乾县","礼泉县","永寿县","彬县","长武县","旬邑县","淳化县","武功县","兴平",
        "临渭区","华县","潼关县","大荔县","合阳县","澄城县","蒲城县","白水县","富平县","韩城","华阴",
        "宝塔区","延长县","延川县","子长县","安塞县","志丹县","吴旗县","甘泉县","洛川县","宜川县","黄龙县","黄陵县",
        "汉台区","南郑县","城固县","西乡县","宁强县","略阳县","镇巴县","留坝县","佛坪县",
        "榆阳区","神木县","府谷县","横山县","靖边县","定边县","绥德县","米脂县",
        "汉滨区","汉阴县","石泉县","宁陕县","紫阳县","岚皋县","平利县","镇坪县","旬阳县","白河县",
        "商州区","洛南县","丹凤县","商南县","山阳县","镇安县","柞水县"

        };

        public static string[] sCitiesStrings2 = new string[]{ "太原","大同","阳泉","长治","晋城","朔州","晋中","运城","忻州","临汾","吕梁",
        "小店区","迎泽区","杏花岭区","尖草坪区","万柏林区","晋源区","清徐县","阳曲县","娄烦县","古交",
        "南郊区","新荣区","阳高县","天镇县","广灵县","灵丘县","浑源县","左云县","大同县",
        "长治县","襄垣县","屯留县","平顺县","黎城县","壶关县","长子县","武乡县","沁源县","潞城","沁水县",
        "阳城县","陵川县","泽州县","高平",
        "平鲁区","山阴县","右玉县","怀仁县","榆次区","榆社县","左权县","和顺县","昔阳县",
        "寿阳县","太谷县","平遥县","灵石县","介休",
        "盐湖区","临猗县","万荣县","闻喜县","稷山县","新绛县","繁峙县","宁武县","静乐县",
        "神池县","五寨县","岢岚县","河曲县","保德县","偏关县","原平","尧都区","曲沃县","翼城县","襄汾县","洪洞县","方山县","中阳县","交口县","孝义","汾阳",
        "离石区","文水县","交城县"
        };

        public static string[] sCitiesStrings3 = new string[]{ "成都","自贡","攀枝花","泸州","德阳","绵阳","广元","遂宁","内江","乐山","南充","眉山","宜宾","广安","达州","雅安","巴中","资阳",
        "锦江区","青羊区","金牛区","武侯区","成华区","龙泉驿区","青白江区","新都区","温江县","金堂县","双流县","大邑县","蒲江县","新津县","都江堰","彭州","邛崃","崇州",
        "自流井区","贡井区","大安区","沿滩区",
        "江阳区","纳溪区","龙马潭区",
        "旌阳区","中江县","罗江县","广汉","什邡","绵竹",
        "涪城区","游仙区","三台县","盐亭县",
        "船山区","安居区","蓬溪县","射洪县",
        "大英县",
        "顺庆区","高坪区","嘉陵区","南部县","营山县","蓬安县","仪陇县","西充县","阆中",
        "东坡区","仁寿县","彭山县","洪雅县","丹棱县","青神县",
        "翠屏区","宜宾县","南溪县","江安县","长宁县",
        "广安区","岳池县","武胜县","邻水县","华莹",
        "通川区","达\u3000县","宣汉县","开江县","大竹县",
        "雨城区","名山县","荥经县","汉源县","石棉县","天全县","芦山县","宝兴县",
        "巴州区","通江县","南江县","平昌县",
        "雁江区","安岳县","乐至县","简阳"
        };
        /// <summary>
        /// District names only, like bCitiesStrings. The province-level page for this part of the S
        /// group comes from the otherStrings loop, not from here.
        /// </summary>
        public static string[] sCitiesStrings4 = new string[]{
            "黄浦区", "卢湾区", "徐汇区", "长宁区", "静安区", "普陀区", "闸北区", "虹口区", "杨浦区", "闵行区", "宝山区", "嘉定区", "浦东新区", "金山区", "松江区", "青浦区", "南汇区", "奉贤区"
        };

        /// <summary>
        /// Only T-group list, holding district names only. The page for the province-level link in
        /// the T header is produced by the otherStrings loop.
        /// </summary>
        public static string[] tCitiesStrings = new string[]{
            "和平区", "河东区", "河西区", "南开区", "河北区", "红桥区", "塘沽区", "汉沽区", "大港区", "东丽区", "西青区", "津南区", "北辰区", "武清区", "宝坻区", "宁河县", "静海县"
        };
        public static string[] xCitiesStrings = new string[]{ "乌鲁木齐","吐鲁番","克拉玛依","哈密","昌吉","阿克苏","喀什","和田","伊犁","塔城",
        "天山区","沙依巴克区","新区","水磨沟区","头屯河区","达坂城区","东山区","博乐","精河县","温泉县","阜康","米泉","呼图壁县","玛纳斯县","奇台县",
        "库尔勒","轮台县","尉犁县","若羌县","且末县","温宿县","库车县","沙雅县","新和县","拜城县","乌什县","阿瓦提县","柯坪县","疏附县","疏勒县","英吉沙县","泽普县","莎车县","叶城县","墨玉县","皮山县","洛浦县","策勒县","于田县","民丰县","布尔津县","富蕴县","福海县","哈巴河县","青河县","吉木乃县","石河子","阿拉尔"
        };
        public static string[] yCitiesStrings = new string[]{
            "昆明","曲靖","玉溪","保山","昭通","丽江","思茅","临沧","楚雄","红河","文山","大理",
            "五华区","盘龙区","官渡区","西山区","东川区","呈贡县","晋宁县","富民县","宜良县",
            "麒麟区","马龙县","陆良县","师宗县","罗平县","富源县","会泽县","沾益县","宣威",
            "红塔区","江川县","澄江县","通海县","华宁县","易门县",
            "隆阳区","施甸县","腾冲县","龙陵县","昌宁县",
            "昭阳区","鲁甸县","巧家县","盐津县","大关县","永善县","绥江县","镇雄县","彝良县","威信县","水富县",
            "双柏县","牟定县","南华县","姚安县","大姚县","永仁县","元谋县","武定县","禄丰县",
            "文山县","砚山县","西畴县","麻栗坡县","马关县","丘北县","广南县","富宁县",
            "瑞丽","潞西","梁河县","盈江县","陇川县"
        };

        /// <summary>
        /// 浙江省的市、县CITY列表
        /// </summary>
        public static string[] zCitiesStrings = new string[]{
            "杭州","宁波","温州","嘉兴","湖州","绍兴","金华","衢州","舟山","台州","丽水",
            "上城区","下城区","江干区","拱墅区","西湖区","滨江区","萧山区","余杭区","桐庐县","淳安县","建德","富阳","临安",
            "海曙区","江东区","江北区","北仑区","镇海区","鄞州区","象山县","宁海县","余姚","慈溪","奉化",
            "鹿城区","龙湾区","瓯海区","洞头县","永嘉县","平阳县","苍南县","文成县","泰顺县","瑞安","乐清",
            "秀城区","秀洲区","嘉善县","海盐县","海宁","平湖","桐乡",
            "吴兴区","南浔区","德清县","长兴县","安吉县",
            "越城区","绍兴县","新昌县","诸暨","上虞","嵊州",
            "婺城区","金东区","武义县","浦江县","磐安县","兰溪","义乌","东阳","永康",
            "柯城区","衢江区","常山县","开化县","龙游县","江山",
            "定海区","普陀区","岱山县","嵊泗县",
            "椒江区","黄岩区","路桥区","玉环县","三门县","天台县","仙居县","温岭","临海",
            "莲都区","青田县","缙云县","遂昌县","松阳县","云和县","庆元县"
        };

        /// <summary>
        /// Province-level names. They get pages but no index links of their own, because the letter
        /// headers already carry hard-coded links to province pages. 陕西 and 重庆 are absent here and
        /// are handled by explicit calls after the loop.
        /// </summary>
        public static string[] otherStrings = new string[]{
            "安徽","北京","福建","甘肃","广东","广西","贵州","海南","黑龙江","河南","湖南","湖北","江苏","江西","吉林","辽宁","宁夏","青海","山西","四川","上海","天津","新疆","云南","浙江"
        };

        /// <summary>
        /// Writes one page per name plus changecity.html. In htmlstr, every &lt;%=hidecity%&gt; is
        /// replaced by the name. In htmlstr2, &lt;!--City_Spread--&gt; and &lt;!--City_Hot--&gt;
        /// are replaced by the generated fragments. file is a prefix that each output file name is
        /// appended to directly, so it needs a trailing directory separator for the files to land
        /// inside that directory. Pages are written as the loops reach them, so an exception
        /// partway through leaves the earlier pages on disk and changecity.html unwritten.
        /// </summary>
        public static void GetCityList(string htmlstr, string htmlstr2, string file)
        {
            // Accumulates the grouped index markup: one div per initial letter, each holding a dl
            // whose dt carries the letter and province links and whose dd carries the links for
            // that letter's names.
            string SpreadStr = "";
            // The letter and province links in each dt are fixed text; only the dd contents come
            // from the arrays.
            SpreadStr += "<div id=\"acity\"><dl><dt>A<a href=\"/anhui.html\">安徽</a></dt><dd>";
            foreach (string str in aCitiesStrings)
            {
                // The href target and the output file name on the next line use the same GetPinyin
                // expression with ASCII spaces removed, so each link names the file written next.
                // The href is root-relative because of the leading slash, while the file is placed
                // under the file prefix.
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                // string.Replace returns a new string, so htmlstr itself stays intact and every
                // name starts from the same unmodified template.
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            // Closes the A group; every group is closed the same way before the next one opens.
            SpreadStr += "</dd></dl></div>";
            
            // From here the B, C, F, J, L, N, Q, S, T, X, Y and Z loops use each name as stored,
            // with no space stripping in the link text or the substituted page text. Only the file
            // name still has spaces removed.
            SpreadStr += "<div id=\"bcity\"><dl><dt>B<a href=\"/beijing.html\">北京</a></dt><dd>";
            foreach (string str in bCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>",str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"ccity\"><dl><dt>C<a href=\"/chongqing.html\">重庆</a></dt><dd>";
            foreach (string str in cCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"fcity\"><dl><dt>F<a href=\"/fujian.html\">福建</a></dt><dd>";
            foreach (string str in fCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            // The G group merges four arrays into one dd. The header carries four province links,
            // and the four loops below run in the same order as those links.
            SpreadStr += "<div id=\"gcity\"><dl><dt>G<a href=\"/gansu.html\">甘肃</a><a href=\"/guangdong.html\">广东</a><a href=\"/guangxi.html\">广西</a><a href=\"/guizhou.html\">贵州</a></dt><dd>";
            foreach (string str in gCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in gCitiesStrings2)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in gCitiesStrings3)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in gCitiesStrings4)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            // The H group merges six arrays into one dd, in the order of the six header links.
            // Like the A and G loops, each of these loops strips spaces from the displayed and
            // substituted name.
            SpreadStr += "<div id=\"hcity\"><dl><dt>H<a href=\"/hainan.html\">海南</a><a href=\"/hebei.html\">河北</a><a href=\"/heilongjiang.html\">黑龙江</a><a href=\"/henan.html\">河南</a><a href=\"/hunan.html\">湖南</a><a href=\"/hubei.html\">湖北</a></dt><dd>";
            foreach (string str in hCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in hCitiesStrings2)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in hCitiesStrings3)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in hCitiesStrings4)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in hCitiesStrings5)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in hCitiesStrings6)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str.Replace(" ", "") + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str.Replace(" ", "")), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            // The J group covers three arrays, and the names are used exactly as stored.
            SpreadStr += "<div id=\"jcity\"><dl><dt>J<a href=\"/jiangsu.html\">江苏</a><a href=\"/jiangxi.html\">江西</a><a href=\"/jilin.html\">吉林</a></dt><dd>";
            foreach (string str in jCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in jCitiesStrings2)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in jCitiesStrings3)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"lcity\"><dl><dt>L<a href=\"/liaoning.html\">辽宁</a></dt><dd>";
            foreach (string str in lCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"ncity\"><dl><dt>N<a href=\"/ningxia.html\">宁夏</a></dt><dd>";
            foreach (string str in nCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"qcity\"><dl><dt>Q<a href=\"/qinghai.html\">青海</a></dt><dd>";
            foreach (string str in qCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            // The two S province links point at different files, shanxi1.html and shanxi.html. The
            // shanxi1.html page does not come from an array; it is written by an explicit
            // WriteToFile after the otherStrings loop.
            SpreadStr += "<div id=\"scity\"><dl><dt>S<a href=\"/shanxi1.html\">陕西</a><a href=\"/shanxi.html\">山西</a><a href=\"/sichuan.html\">四川</a><a href=\"/shanghai.html\">上海</a></dt><dd>";
            foreach (string str in sCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in sCitiesStrings2)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            foreach (string str in sCitiesStrings3)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            // Last S-group array. Its links follow those of sCitiesStrings3 without a break and
            // close the S dd.
            foreach (string str in sCitiesStrings4)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"tcity\"><dl><dt>T<a href=\"/tianjin.html\">天津</a></dt><dd>";
            foreach (string str in tCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"xcity\"><dl><dt>X<a href=\"/xinjiang.html\">新疆</a></dt><dd>";
            foreach (string str in xCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"ycity\"><dl><dt>Y<a href=\"/yunnan.html\">云南</a></dt><dd>";
            foreach (string str in yCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            SpreadStr += "<div id=\"zcity\"><dl><dt>Z<a href=\"/zhejiang.html\">浙江</a></dt><dd>";
            foreach (string str in zCitiesStrings)
            {
                SpreadStr += "<a href=\"/" + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html\">" + str + "</a>";
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str), file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }
            SpreadStr += "</dd></dl></div>";
            
            // Province-level pages: each name gets a page but no index link, because the group
            // headers above already link to province pages by fixed file names.
            foreach (string str in otherStrings)
            {
                WriteToFile(htmlstr.Replace("<%=hidecity%>", str),file + PinyinHelper.GetPinyin(str).Replace(" ", "") + ".html");
            }

            // 陕西 is in no array, so its page is written here under the fixed name shanxi1.html
            // that the S header links to. This keeps it apart from shanxi.html in the same header.
            WriteToFile(htmlstr.Replace("<%=hidecity%>", "陕西"), file + "shanxi1.html");
            // The same applies to 重庆, the target of the C header link. Because this call runs
            // after all the loops, its content would replace any earlier file of the same name.
            WriteToFile(htmlstr.Replace("<%=hidecity%>", "重庆"), file + "chongqing.html");

            // Collects the hot-city links from two optional files. Either file may be missing or
            // empty, in which case it adds nothing, and <!--City_Hot--> is replaced with whatever
            // the other file produced, possibly an empty string.
            string HotStr="";
            // MapPath goes through HttpContext.Current, which is null outside an ASP.NET request.
            // Calling this method from a background thread or a non-web host therefore throws a
            // NullReferenceException here.
            if(System.IO.File.Exists(HttpContext.Current.Server.MapPath("~/product/city.txt")))
            {
                // ReadFromFile also checks whether the file exists; the outer check here only
                // skips the read when the file is absent.
                string hotcity = ReadFromFile(HttpContext.Current.Server.MapPath("~/product/city.txt"));
                if (!string.IsNullOrEmpty(hotcity))
                {
                    // Removing carriage returns first lets the split on line feed handle both CRLF
                    // and LF files. Without it, each name would end in a stray \r inside the link
                    // text.
                    hotcity = hotcity.Replace("\r", "");
                    string[] hotcitys = hotcity.Split('\n');
                    foreach (string cityline in hotcitys)
                    {
                        if (cityline.Contains("|"))//没有分隔符的行跳过
                        {                            
                            // Only the first two fields are used: for a line Name|Page|extra,
                            // Onecity[1] is Page and anything after it is ignored.
                            string[] Onecity = cityline.Split('|');
                            // The second field is lowercased to form the file name and the first
                            // is shown as the text, so the line Name|MyPage yields <a
                            // href="/mypage.html">Name</a>. No page is generated for these entries
                            // here.
                            HotStr += "<a href=\"/" + Onecity[1].ToLower() + ".html\">" + Onecity[0] + "</a>";                            
                        }
                    }
                }
            }
            // Custom areas are appended after the hot cities, in file order, using the same
            // Name|Page line format.
            if (System.IO.File.Exists(HttpContext.Current.Server.MapPath("~/pages/customarea/customarea.txt")))
            {
                string CutSysArea = ReadFromFile(HttpContext.Current.Server.MapPath("~/pages/customarea/customarea.txt"));
                if (!string.IsNullOrEmpty(CutSysArea))
                {
                    CutSysArea = CutSysArea.Replace("\r", "");
                    string[] CutSysAreaArr = CutSysArea.Split('\n');
                    foreach (string cutarea in CutSysAreaArr)
                    {
                        // This file is filtered only for non-empty lines, not for the separator,
                        // so every non-empty line must contain '|'. A line without one splits into
                        // a single element, and reading Onecity[1] throws IndexOutOfRangeException
                        // before changecity.html is written. Blank lines, including the one after
                        // a trailing newline, are skipped.
                        if (!string.IsNullOrEmpty(cutarea))
                        {
                            string[] Onecity = cutarea.Split('|');
                            HotStr += "<a href=\"/" + Onecity[1].ToLower() + ".html\">" + Onecity[0] + "</a>";
                        }
                    }
                }
            }

            // Each marker is replaced wherever it occurs; a template without a marker passes
            // through unchanged at that spot.
            htmlstr2 = htmlstr2.Replace("<!--City_Spread-->", SpreadStr);
            htmlstr2 = htmlstr2.Replace("<!--City_Hot-->", HotStr);
            // The index page is written last, after all the per-name pages.
            WriteToFile(htmlstr2, file + "changecity.html");
        }

        /// <summary>
        /// Returns the whole file as one string. Files without a byte-order mark are decoded with
        /// Encoding.Default, which on .NET Framework is the system ANSI code page. A BOM, if
        /// present, takes precedence, because this StreamReader constructor detects it.
        /// </summary>
        public static string ReadFromFile(string file)
        {
            // A missing file yields an empty string rather than an exception, and the callers
            // treat that the same as an empty file.
            if (System.IO.File.Exists(file))
            {
                // FileShare.ReadWrite lets the read go ahead even while another process holds the
                // file open for writing.
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader sr = new StreamReader(fs, System.Text.Encoding.Default))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes content to file, replacing any existing file because append is false, after
        /// creating the directory chain if needed. Encoding.Default is used here as well, so
        /// characters outside the system code page cannot be written faithfully.
        /// </summary>
        public static void WriteToFile(string content, string file)
        {
            
            // Takes the directory part of the target path. CreateDirectory builds every missing
            // level, so a deep prefix works on the first run.
            string path = Path.GetDirectoryName(file);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The using block flushes and closes the writer even if Write throws, so the file
            // handle is released before the next page is written.
            using (StreamWriter sw = new StreamWriter(file, false,Encoding.Default))
            {
                sw.Write(content);
            }
        }
    }
}
