-- EvreTix: the database, the site's user and the tables that the pages read and write.
-- Loaded by run.sh as MariaDB's root; it keeps what is already there.
CREATE DATABASE IF NOT EXISTS evretix CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'evretix'@'localhost' IDENTIFIED BY 'evretix';
GRANT ALL ON evretix.* TO 'evretix'@'localhost';
USE evretix;

-- 商品. ProClass 1, 2: paid in money, 3: in points (PointVal). Quota, DownQuota: most and least a line may hold, -1 for none.
-- Wholesales 1: Wholesalesinfo "num|price,num|price,num|price", the price from that many on.
-- Rateset 1: Rate per cent off, 3: Rate per cent on, 2 and 4: as it is. Recommend: per cent off the unit price.
-- FestPeriod "start|end": FestlPrice inside it; BookPrice for a booking bookDay days ahead that falls inside it.
-- UserPrice: a logged-in member's price (UserType 0), or "GroupID|price,GroupID|price" (UserType 1).
CREATE TABLE IF NOT EXISTS Product (
    ID int AUTO_INCREMENT PRIMARY KEY,
    ModelID int NOT NULL DEFAULT 0,
    ProClass int NOT NULL DEFAULT 1,
    PointVal double NOT NULL DEFAULT 0,
    Quota int NOT NULL DEFAULT -1,
    DownQuota int NOT NULL DEFAULT -1,
    Wholesales int NOT NULL DEFAULT 0,
    Wholesalesinfo varchar(255) NOT NULL DEFAULT '',
    Recommend int NOT NULL DEFAULT 0,
    Rateset int NOT NULL DEFAULT 2,
    Rate double NOT NULL DEFAULT 0,
    FestPeriod varchar(64) NOT NULL DEFAULT '',
    LinPrice double NOT NULL DEFAULT 0,
    FestlPrice double NOT NULL DEFAULT 0,
    bookDay int NOT NULL DEFAULT 0,
    BookPrice double NOT NULL DEFAULT 0,
    UserPrice varchar(255) NOT NULL DEFAULT '',
    UserType int NOT NULL DEFAULT 0
);

-- 购物车: Cartid is the number that the Shopby cookie carries as OrderNo.
CREATE TABLE IF NOT EXISTS Cart (
    ID int AUTO_INCREMENT PRIMARY KEY,
    Cartid varchar(50) NOT NULL,
    userid int NOT NULL DEFAULT 0,
    Username varchar(50) NOT NULL DEFAULT '',
    Addtime datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    Getip varchar(50) NOT NULL DEFAULT '',
    Pronum int NOT NULL DEFAULT 0,
    AllMoney double NOT NULL DEFAULT 0,
    AllIntegral double NOT NULL DEFAULT 0
);

-- 购物车商品. FarePrice: "name|price,name|price,name|price", the postage of each of three ways of delivery.
CREATE TABLE IF NOT EXISTS CartPro (
    ID int AUTO_INCREMENT PRIMARY KEY,
    CartID int NOT NULL,
    ProID int NOT NULL,
    Pronum int NOT NULL DEFAULT 1,
    Shijia double NOT NULL DEFAULT 0,
    AllMoney double NOT NULL DEFAULT 0,
    FarePrice varchar(255) NOT NULL DEFAULT ''
);

-- 会员店铺商品, 购物车 and 购物车商品: as above.
CREATE TABLE IF NOT EXISTS UserProduct (
    ID int AUTO_INCREMENT PRIMARY KEY,
    Quota int NOT NULL DEFAULT -1,
    DownQuota int NOT NULL DEFAULT 0,
    Wholesales int NOT NULL DEFAULT 0,
    Wholesalesinfo varchar(255) NOT NULL DEFAULT '',
    Rateset int NOT NULL DEFAULT 2,
    Rate decimal(10,2) NOT NULL DEFAULT 0,
    FestPeriod varchar(64) NOT NULL DEFAULT '',
    LinPrice decimal(10,2) NOT NULL DEFAULT 0,
    FestlPrice double NOT NULL DEFAULT 0,
    bookDay int NOT NULL DEFAULT 0,
    BookPrice double NOT NULL DEFAULT 0,
    UserPrice varchar(255) NOT NULL DEFAULT '',
    UserType int NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS UserCart (
    id int AUTO_INCREMENT PRIMARY KEY,
    Cartid varchar(50) NOT NULL,
    Userid int NOT NULL DEFAULT 0,
    Username varchar(50) NOT NULL DEFAULT '',
    Addtime datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    Getip varchar(50) NOT NULL DEFAULT '',
    Pronum int NOT NULL DEFAULT 0,
    AllMoney double NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS UserCartPro (
    ID int AUTO_INCREMENT PRIMARY KEY,
    CartID int NOT NULL,
    ProID int NOT NULL,
    Pronum int NOT NULL DEFAULT 1,
    Shijia double NOT NULL DEFAULT 0,
    AllMoney double NOT NULL DEFAULT 0
);

-- 优惠方案: bound to a product's ID or, for all the products of a model, to its ModelID.
CREATE TABLE IF NOT EXISTS Scheme (
    ID int AUTO_INCREMENT PRIMARY KEY,
    BindID int NOT NULL
);

-- Its tiers: from SINum items on, SIAgio per cent of the price is paid (85: 8.5折).
CREATE TABLE IF NOT EXISTS SchemeInfo (
    ID int AUTO_INCREMENT PRIMARY KEY,
    SchemeID int NOT NULL,
    SINum int NOT NULL,
    SIAgio int NOT NULL
);

-- 会员: a logged-in browser carries the cookie UserState with UserName and UserPwd (the hash kept here).
CREATE TABLE IF NOT EXISTS Users (
    UserID int AUTO_INCREMENT PRIMARY KEY,
    UserName varchar(50) NOT NULL UNIQUE,
    UserPwd varchar(64) NOT NULL,
    GroupID int NOT NULL DEFAULT 0
);
