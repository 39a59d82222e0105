-- The menu states. HallMgr enters the hall through StateMgr.toHall.
StateMgr = {}

function StateMgr.toHall()
    print("StateMgr.toHall")
    LuaAdapterMgr.createUI("Hall/UI_Hall", StateMainMenu.onHallUI)
end
