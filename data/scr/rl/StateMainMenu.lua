-- The hall menu: each control goes through LuaAdapterMgr, and the requests go over HTTP and the
-- links. The ids are usercmd's MsgType, SceneCmd and GatewayCmd numbers.
StateMainMenu = { inRoom = false }

local ReqIntoFRoom, ReqSetGuideId = 3, 12
local RetPlayerLogin = 63
local GReqFriendList = 27
luanet.load_assembly("Game")
local Image = luanet.ctype(luanet.import_type("UnityEngine.UI.Image"))
local CombatModel = luanet.import_type("CombatModel")
local CombatType = luanet.import_type("CombatType")
local LoadSceneUtil = luanet.import_type("LoadSceneUtil")

function StateMainMenu.onHallUI(go)
    StateMainMenu.ui = go
    print("StateMainMenu: " .. go.name .. " created")
    NetManager.register(ReqSetGuideId, function(buffer)
        StateMainMenu.guide = buffer
        print("StateMainMenu: guide saved, " .. buffer)
    end)
    NetManager.register(RetPlayerLogin, function(buffer)
        StateMainMenu.inRoom = true
        print("StateMainMenu: in the room")
        StateMainMenu.toCombat(CombatType.PVP_1V1_URF)
    end)
    LuaAdapterMgr.findAndsetButton(go, "RoomBtn", StateMainMenu.onRoomBtn)
    LuaAdapterMgr.findAndsetButton(go, "PVEBtn", function() StateMainMenu.toCombat(CombatType.PVE) end)
    LuaAdapterMgr.findAndsetButton(go, "GuideBtn", StateMainMenu.onGuideBtn)
    LuaAdapterMgr.findAndsetButton(go, "FriendBtn", StateMainMenu.onFriendBtn)
    LuaAdapterMgr.findAndsetButton(go, "LoginBtn", function() LuaAdapterMgr.toLogin() end)
    LuaAdapterMgr.findAndSetPressButton(go, "TalkBtn", function(isPress)
        StateMainMenu.talking = isPress
        print("StateMainMenu: talk pressed " .. tostring(isPress))
    end)
    LuaAdapterMgr.findAndSetToggle(go, "HeroToggle", StateMainMenu.onHeroToggle)
    local icon = go.transform:Find("Icon")
    LuaAdapterMgr.setImageSprite(icon:GetComponent(Image), "Common/Icon_1")
    local corners = LuaAdapterMgr.rectToTargetTrans(icon, go.transform)
    StateMainMenu.iconCorners = corners
    print(string.format("StateMainMenu: icon from (%g, %g) to (%g, %g)", corners[0].x, corners[0].y, corners[2].x, corners[2].y))
    local modelRoot = go.transform:Find("ModelRoot").gameObject
    LuaAdapterMgr.loadGameObject("Hero/hero", modelRoot, function(model)
        LuaAdapterMgr.setSameTransParent(model, modelRoot)
        print("StateMainMenu: model " .. model.name .. " beside " .. modelRoot.name)
    end)
end

function StateMainMenu.onRoomBtn()
    print("StateMainMenu: asking for a room")
    Http.SendFromLua(ReqIntoFRoom)
end

-- The fight against the robot, or the room's fight once the room login is back.
function StateMainMenu.toCombat(combatType)
    print("StateMainMenu: to combat, " .. tostring(combatType))
    CombatModel.curCombatType = combatType
    LoadSceneUtil.Instance:loadSceneAct(LoadSceneUtil.Combat_Scene, nil)
end

function StateMainMenu.onGuideBtn()
    Http.SendFromLua(ReqSetGuideId, { guide = 1 })
end

function StateMainMenu.onFriendBtn()
    LuaAdapterMgr.SendFromLua(GReqFriendList, "")
end

function StateMainMenu.onHeroToggle(isOn)
    print("StateMainMenu: hero toggle " .. tostring(isOn))
    if isOn then
        LuaAdapterMgr.selectHeroInfo(0, 2, 2)
    end
end

function StateMainMenu.toOnlineMode()
    StateMainMenu.online = true
    print("StateMainMenu.toOnlineMode")
end

function StateMainMenu.breakRoomConnect()
    StateMainMenu.inRoom = false
    print("StateMainMenu.breakRoomConnect")
end
