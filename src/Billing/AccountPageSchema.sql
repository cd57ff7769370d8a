-- Tables of the Manage Account Page setup (Welririx Billing), run on a new database.
CREATE TABLE AccountPageGroupSetup (
    AccountPageGroupSetupKey INTEGER PRIMARY KEY,
    IsDefault TEXT NOT NULL
);
CREATE TABLE AccountPageQLinkSetup (
    AccountPageQLinkSetupKey INTEGER PRIMARY KEY,
    IsDefault TEXT NOT NULL
);
-- A user's own setups; 0 where the user has none
CREATE TABLE AccountPagePreference (
    AccountPagePreferenceKey INTEGER PRIMARY KEY,
    User INTEGER NOT NULL UNIQUE,
    AccountPageGroupSetup INTEGER NOT NULL,
    AccountPageQLinkSetup INTEGER NOT NULL
);
CREATE TABLE AccountPageGroupLayout (
    AccountPageGroupLayoutKey INTEGER PRIMARY KEY,
    AccountPageGroupSetup INTEGER NOT NULL,
    GroupName TEXT NOT NULL,
    IsDisplayed INTEGER NOT NULL,
    DisplayOrder INTEGER NOT NULL
);
CREATE TABLE AccountPageQLinkLayout (
    AccountPageQLinkLayoutKey INTEGER PRIMARY KEY,
    AccountPageQLinkSetup INTEGER NOT NULL,
    QuickLink TEXT NOT NULL,
    IsDisplayed INTEGER NOT NULL,
    DisplayOrder INTEGER NOT NULL
);
CREATE TABLE MapDefaultPreferences (
    MapDefaultPreferencesKey INTEGER PRIMARY KEY,
    Option1 INTEGER NOT NULL,
    Value1 INTEGER NOT NULL,
    Option2 INTEGER NOT NULL,
    Value2 INTEGER NOT NULL,
    Option3 INTEGER NOT NULL,
    Value3 INTEGER NOT NULL,
    Option4 INTEGER NOT NULL,
    Value4 INTEGER NOT NULL
);
INSERT INTO MapDefaultPreferences VALUES (1, 1, 15, 1, 5, 0, 30, 1, 5);
